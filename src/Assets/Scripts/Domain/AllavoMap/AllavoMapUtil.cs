/*
 * Tells whether a map node is a scenario node whose scenario has an entry in the scenario CG
 * master.
 */
using Allavo.Domain.Chara;
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.AllavoMap;

namespace Allavo.Domain.AllavoMap
{
	public static class AllavoMapUtil
    {
		public static bool HasScenarioWithCG(AllavoMapSpaceKind spaceKind, string spaceEffect)
        {
			if (spaceKind != AllavoMapSpaceKind.Scenario) {
				return false;
			}
            
            // Reached only for scenario nodes, whose spaceEffect must parse as an integer id; the
            // result depends only on whether a CG record is found.
            int scenarioId = int.Parse(spaceEffect);
            
            MasterScenarioCGRecord record = MasterDataManager.Instance.MasterScenarioCG.Find(scenarioId);
            if(record == null)
            {
                return false;
            }

			return true;
		}
    }
}
