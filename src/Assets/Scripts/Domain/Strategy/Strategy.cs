/*
 * Wraps a strategy web response and exposes its four point values, four rate values and strategy
 * point through read-only properties. The wrapped response can be swapped with UpdateResponse. The
 * copy constructor builds a separate response, so changes to the copy's response object don't
 * reach the source.
 */
using Allavo.Infrastructure.WebAPI.Strategy;
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Data.Master;

namespace Allavo.Domain.Strategy
{
    public class Strategy
    {
        private StrategyResponse _response;

        public Strategy(StrategyResponse response)
        {
            Constracter(response);
        }

        /// <summary>
        /// Copies only strategyPoint and the four integer values; the four rate fields are left at
        /// whatever a freshly constructed StrategyResponse holds.
        /// </summary>
        public Strategy(Strategy strategy)
        {
            StrategyResponse response = new StrategyResponse();
            response.strategyPoint = strategy._response.strategyPoint;
            response.strategyShoot = strategy._response.strategyShoot;
            response.strategyDribble = strategy._response.strategyDribble;
            response.strategyPass = strategy._response.strategyPass;
            response.strategyDefense = strategy._response.strategyDefense;
            Constracter(response);
        }

        public int StrategyPoint
        {
            get { return _response.strategyPoint; }
        }
        public int StrategyShoot
        {
            get { return _response.strategyShoot; }
        }
        public int StrategyDribble
        {
            get { return _response.strategyDribble; }
        }
        public int StrategyPass
        {
            get { return _response.strategyPass; }
        }
        public int StrategyDefense
        {
            get { return _response.strategyDefense; }
        }

        public float StrategyShootRate
        {
            get { return _response.strategyShootRate; }
        }
        public float StrategyDribbleRate
        {
            get { return _response.strategyDribbleRate; }
        }
        public float StrategyPassRate
        {
            get { return _response.strategyPassRate; }
        }
        public float StrategyDefenseRate
        {
            get { return _response.strategyDefenseRate; }
        }

        /// <summary>
        /// Stores the reference as given, so later changes to that response object show through
        /// these properties.
        /// </summary>
        public void UpdateResponse(StrategyResponse response)
        {
            _response = response;
        }

        public void Constracter(StrategyResponse response)
        {
            _response = response;
        }
    }
}
