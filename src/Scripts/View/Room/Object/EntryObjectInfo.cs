/*
 * Tracks one placed room object during editing, with two levels of undo for its position and
 * facing. The origin backup changes only in the constructor and in Save. Backup records a newer
 * checkpoint at any time. RevertOrigin and Revert restore from one or the other. Delete and
 * Restoratio hide the view and show it again without destroying it.
 */
using UnityEngine;
using Amazing;

namespace Allavo.View.Room.Object
{
	[System.Serializable]
	internal class EntryObjectInfo
	{
		public RoomObjectView view{ get; private set; }
		public bool isSave{ get; private set; }

		private Vector3 _backupOriginPos		= new Vector3();
		private bool _backupOriginIsReserve		= false;
		private Vector3 _backupPos				= new Vector3();
		private bool _backupIsReserve			= false;

		public EntryObjectInfo(RoomObjectView entryView, bool save)
		{
			view = entryView;
			isSave = save;
			// Both backups start from the view's state at construction, so each revert has a value
			// even before Save or Backup is called.
			BackupOrigin();
			Backup();
		}

		public void Save()
		{
			isSave = true;
			BackupOrigin();
		}

		/// <summary>
		/// The object is only deactivated. RoomObjectView.SetActive(false) also returns the view to
		/// Normal mode, and Restoratio can bring it back.
		/// </summary>
		public void Delete()
		{
			view.SetActive(false);
		}

		public void Restoratio()
		{
			view.SetActive(true);
		}

		private void BackupOrigin()
		{
			_backupOriginPos = view.transform.position;
			_backupOriginIsReserve = view.IsReverse;
		}

		public void Backup()
		{
			_backupPos = view.transform.position;
			_backupIsReserve = view.IsReverse;
		}

		/// <summary>
		/// Restores the state from construction or from the last Save, undoing every later Backup.
		/// </summary>
		public void RevertOrigin()
		{
			view.transform.position = _backupOriginPos;
			view.SetReverse( _backupOriginIsReserve );
		}

		public void Revert()
		{
			view.transform.position = _backupPos;
			view.SetReverse( _backupIsReserve );
		}
	}
}
