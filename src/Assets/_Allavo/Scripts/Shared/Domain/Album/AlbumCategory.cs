/*
 * Snapshots a character's album summary: the constructor copies the scenario, unread scenario and
 * CG totals from a content tree, leaving them zero when no content is given. Later changes to that
 * tree are not reflected.
 */
using Allavo.Domain.Core;
using Allavo.Data.Master;
using Allavo.Infrastructure.WebAPI.CG;

namespace Allavo.Domain.Album
{
	/// <summary>
	/// アルバムのカテゴリー.
	/// </summary>
	public class AlbumCategory
	{
		public AlbumCategory( int charaId, string name, AlbumContent parentContent )
		{
			CharaId = charaId;
			Name = name;
			
			this.ScenarioNum = 0;
			this.NewScenarioNum = 0;
			this.CGNum = 0;

			if( parentContent != null )
			{
				this.ScenarioNum = parentContent.GetScenarioNum();
				this.NewScenarioNum = parentContent.GetNewScenarioNum();
				this.CGNum = parentContent.GetCGNum();
			}
		}
		
		public int CharaId { get; private set; }
		public string Name { get; private set; }
	
		public int ScenarioNum{ get; private set; }

		public int NewScenarioNum{ get; private set; }

		public int CGNum{ get; private set; }
	}
}
