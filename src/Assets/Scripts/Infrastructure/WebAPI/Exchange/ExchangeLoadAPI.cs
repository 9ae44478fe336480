/*
 * Declares the serializable shape of an exchange load reply for JsonUtility: a root object with
 * three plain integers, arrays of exchange entries, tabs and per-exchange counts, and one nested
 * auto-convert result.
 */
using System;
using UnityEngine;

namespace Allavo.Infrastructure.WebAPI.Exchange
{
    [System.Serializable]
    public class ExchangeLoadAPIResponse : Allavo.Domain.Core.JsonModel
    {
        public int exchangePoint;
        public MasterExchangeResponse[] masterExchanges;
        public MasterExchangeTabResponse[] masterExchangeTabs;
        public ExchangeNumResponse[] exchangeNums;
        public ExchangeAutoConvertResultResponse exchangeAutoConvertResult;
        public int eventId;
        public int emp;
    }

    [System.Serializable]
    public class MasterExchangeResponse : Allavo.Domain.Core.JsonModel
    {
        public int exchangeId;
        public int tabId;
        public int objectType;
        public int objectId;
        public int objectNum;
        public int exchangePoint;
        public int exchangeMaxNum;
        public int resetType;
        public int exchangeConditionType;
        /// <summary>
        /// exchangeConditionArg is a string while exchangeConditionType is an int; this layer
        /// passes the argument through unparsed.
        /// </summary>
        public string exchangeConditionArg;
        /// <summary>
        /// startTime and endTime are held as long, so values past the int range fit.
        /// </summary>
        public long startTime;
        public long endTime;
    }

    [System.Serializable]
    public class MasterExchangeTabResponse : Allavo.Domain.Core.JsonModel
    {
        public int exchangeTabId;
        public string tabName;
    }


    [System.Serializable]
    public class ExchangeNumResponse : Allavo.Domain.Core.JsonModel
    {
        public int exchangeId;
        public int num;
    }
}
