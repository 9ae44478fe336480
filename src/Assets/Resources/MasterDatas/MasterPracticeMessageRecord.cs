/*
 * Holds one practice message row: type, index and text by position. The text is stored as read,
 * and Message turns literal backslash-n pairs into line breaks on each read.
 */
using UnityEngine;
using System;

namespace Allavo.Data.Master
{
    public class MasterPracticeMessageRecord
    {
        private string _message;
        public int MessageType { get; private set; }
        public int MessageIndex { get; private set; }
        public string Message
        {
			get {
				return this._message.Replace ("\\n", "\n");
			}
            private set
            {
                this._message = value;
            }
        }	

        public MasterPracticeMessageRecord(string[] data)
        {
			this.MessageType = int.Parse(data[0]);
			this.MessageIndex = int.Parse(data [1]);
			this.Message = System.Convert.ToString(data [2]);
        }
    }
}
