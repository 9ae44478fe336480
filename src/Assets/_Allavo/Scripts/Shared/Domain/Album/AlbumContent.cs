/*
 * Models one node of a character's album tree, holding CG IDs, scenario records and voice IDs,
 * with children and an optional parent. Counting methods walk the subtree recursively,
 * GetScenarioContent searches it depth-first, and GetGenealogy climbs parent links to the root.
 * AddChild does not set the child's Parent, so SetParentDepth is needed as well.
 */
using System;
using System.Collections.Generic;
using Allavo.Data.Master;
using Allavo.Domain.Core;
using Allavo.Infrastructure.WebAPI.Scenario;
using Allavo.Domain.Scenario;

namespace Allavo.Domain.Album
{
	/// <summary>
	/// アルバムのコンテンツ.
	/// </summary>
	public class AlbumContent
	{
		// 親情報から受け取る任意のタイプのパラメータ.
		private object _typeParam;

		public AlbumContent(ContentType type, int charaId, string name)
		{
			Type = type;
			CharaId = charaId;
			Name = name;
			Parent = null;
			Children = new List<AlbumContent>();
			Depth = 0;
			CGList = new List<int>();
			MasterScenarioList = new List<MasterScenarioRecord>();
			ScenarioList = new List<Domain.Scenario.Scenario>();
			VoiceList = new List<int>();
			IsOpen = false;
		}

		public ContentType Type { get; private set; }

		public int CharaId { get; private set; }

		public string Name { get; private set; }

		public AlbumContent Parent { get; private set; }

		public List<AlbumContent> Children { get; private set; }

		public int Depth { get; private set; }

		public List<int> CGList { get; private set; }

		public List<MasterScenarioRecord> MasterScenarioList { get; private set; }

		public List<Domain.Scenario.Scenario> ScenarioList { get; private set; }

		public List<int> VoiceList { get; private set; }

		public bool IsOpen { get; set; }

		public void SetName(string name)
		{
			Name = name;
		}

		public void SetType(ContentType type)
		{
			Type = type;
		}

		/// <summary>
		/// Depth changes only when a depth is passed; the default -1 keeps the current value while
		/// still replacing the parent.
		/// </summary>
		public void SetParentDepth(AlbumContent parent, int depth = -1)
		{
			Parent = parent;

			if( depth != -1 )
			{
				Depth = depth;
			}
		}

		public void SetTypeParam<T>(T typeParam)
		{
			_typeParam = typeParam;
		}

		/// <summary>
		/// The caller must request the type that was stored, or the cast throws
		/// InvalidCastException.
		/// </summary>
		public T GetTypeParam<T>()
		{
			return (T)_typeParam;
		}

		public void ClearChild()
		{
			Children.Clear();
		}

		public void AddChild(AlbumContent child)
		{
			Children.Add(child);
		}

		public void AddCg(int cgId)
		{
			CGList.Add(cgId);
		}

		public void AddScenario(MasterScenarioRecord masterScenario, Domain.Scenario.Scenario scenario)
		{
			MasterScenarioList.Add(masterScenario);
			ScenarioList.Add(scenario);
		}

		public void AddVoice(int voiceId)
		{
			VoiceList.Add(voiceId);
		}

		public int GetCGNum()
		{
			int cgNum = 0;
			// A CG-type node skips its own CGList and counts only its children's.
			if( Type != ContentType.CG )
			{
				cgNum = CGList.Count;
			}

			for( int i = 0, count = Children.Count; i < count; i++ )
			{
				AlbumContent content = Children[i];
				cgNum += content.GetCGNum();
			}

			return cgNum;
		}

		public int GetScenarioNum()
		{
			int scenario = MasterScenarioList.Count;
			for( int i = 0, count = Children.Count; i < count; i++ )
			{
				AlbumContent content = Children[i];
				scenario += content.GetScenarioNum();
			}

			return scenario;
		}

		/// <summary>
		/// A Scenario-type node counts itself as one unread scenario, checked in the global read
		/// list by the int stored with SetTypeParam, and ignores its lists and children; other
		/// nodes count ScenarioList entries with ReadFlag 0 plus their children's totals.
		/// </summary>
		public int GetNewScenarioNum()
		{
			int num = 0;
			if( Type == ContentType.Scenario )
			{
				bool isRead = GlobalData.Instance.ScenarioList.IsRead( this.GetTypeParam<int>() );
				num = isRead ? 0 : 1;
			}
			else
			{
				foreach( Domain.Scenario.Scenario scenario in ScenarioList )
				{
					num += scenario.ReadFlag == 0 ? 1 : 0;
				}
				
				for( int i = 0, count = Children.Count; i < count; i++ )
				{
					AlbumContent content = Children[i];
					num += content.GetNewScenarioNum();
				}
			}

			return num;
		}

		public int GetVoiceNum()
		{
			int voiceNum = 0;
			if( Type != ContentType.Voice )
			{
				voiceNum = VoiceList.Count;
			}

			for( int i = 0, count = Children.Count; i < count; i++ )
			{
				AlbumContent content = Children[i];
				voiceNum += content.GetVoiceNum();
			}

			return voiceNum;
		}

		/// <summary>
		/// This node's own records are checked before recursing, so the first match in depth-first
		/// child order is returned, or null.
		/// </summary>
		public AlbumContent GetScenarioContent(int scenarioId)
		{
			for( int i = 0, max = MasterScenarioList.Count; i < max; i++ )
			{
				MasterScenarioRecord record = MasterScenarioList[i];
				if( record.scenario_id == scenarioId )
				{
					return this;
				}
			}

			for( int i = 0, max = Children.Count; i < max; i++ )
			{
				AlbumContent content = Children[i];
				AlbumContent recursiveContent = content.GetScenarioContent(scenarioId);
				if( recursiveContent != null )
				{
					return recursiveContent;
				}
			}

			return null;
		}

		/// <summary>
		/// Inserting at the front while climbing orders the result from the root down to this node;
		/// a root alone gives a one-element list.
		/// </summary>
		public List<AlbumContent> GetGenealogy()
		{
			List<AlbumContent> list = new List<AlbumContent>();
			AlbumContent parent = this;
			do
			{
				list.Insert(0, parent);
				parent = parent.Parent;
				
			} while(parent != null);

			return list;
		}

	}
}
