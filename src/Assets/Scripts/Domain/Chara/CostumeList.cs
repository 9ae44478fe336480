/*
 * Keeps the list of Costume objects built from raw server response strings, each parsed through
 * CostumeResponse.SetFromStrResponse and wrapped in a Costume. The constructor and UpdateCostume
 * both leave the list sorted by ascending CostumeId. UpdateCostume updates a matching entry in
 * place and otherwise appends the new entry and re-sorts. Lookups scan the list linearly.
 * GetCostumes hands out the internal list itself, so changes made by callers alter this state.
 */
using System;
using System.Collections.Generic;
using Allavo.Infrastructure.WebAPI.Costume;

namespace Allavo.Domain.Chara
{

	//---------------------------------------------
	// 衣装一覧
	//---------------------------------------------

	public class CostumeList
	{
		private List<Costume> _costumes = new List<Costume>();

		//---------------------------------------------
		// 生成
		//---------------------------------------------

		public CostumeList(string[] responses)
		{
			// The field initializer already made a list; this fresh one means a null responses
			// array still leaves an empty, usable list.
			_costumes = new List<Costume>();

			if (responses != null) {
				for (int i = 0; i < responses.Length; ++i) {
					CostumeResponse response = new CostumeResponse();
					response.SetFromStrResponse(responses[i]);
					_costumes.Add(new Costume(response));
				}

				// CostumeId順にソート
				_costumes.Sort(delegate(Costume a, Costume b) {
						// Subtracting ids gives an ascending order, so a costume with id 10002
						// sorts before one with id 10005.
						return a.CostumeId - b.CostumeId;
					});
			}
		}

		//---------------------------------------------
		// 更新
		//---------------------------------------------

		// 更新
		public void UpdateCostume(string response)
		{
			// A null or empty string is ignored and adds nothing.
			if (String.IsNullOrEmpty(response))
				return;

			CostumeResponse costumeRes = new CostumeResponse();
			costumeRes.SetFromStrResponse(response);

			for (int i = 0; i < _costumes.Count; ++i) {
				if (_costumes[i].CostumeId == costumeRes.costumeId) {
					// The matching entry keeps its place because its id does not change, so no
					// re-sort is needed on this path.
					_costumes[i].UpdateResponse(costumeRes);
					return;
				}
			}

			// An unknown id is appended and the list is re-sorted, so the CostumeId order holds
			// after every update.
			_costumes.Add(new Costume(costumeRes));
			// CostumeId順にソート
			_costumes.Sort(delegate(Costume a, Costume b) {
					return a.CostumeId - b.CostumeId;
				});
		}

		public void UpdateCostumes(string[] responses)
		{
			if (responses == null)
				return;

			int len = responses.Length;
			for (int i = 0; i < len; ++i) {
				UpdateCostume(responses[i]);
			}
		}

		//---------------------------------------------
		// 取得
		//---------------------------------------------

		public List<Costume> GetCostumes()
		{
			// This returns the live list, not a copy.
			return _costumes;
		}

		public Costume GetCostume(int costumeId)
		{
			for (int i = 0; i < _costumes.Count; ++i) {
				if (_costumes[i].CostumeId == costumeId)
					return _costumes[i];
			}
			return null;
		}

		public List<Costume> GetCostumeByCharaId(int charaId)
		{
			List<Costume> costumes = new List<Costume>();

			for (int i = 0; i < _costumes.Count; ++i) {
				int costumeId = _costumes[i].CostumeId;

				// キャラIDを算出する為、衣装IDを10000で割る
				int id = costumeId / 10000;

				if (id == charaId)
					costumes.Add(_costumes[i]);
			}

			return costumes;
		}

		//---------------------------------------------
		// 判定
		//---------------------------------------------

		public bool IsCostume(int costumeId)
		{
			for (int i = 0; i < _costumes.Count; ++i) {
				if (_costumes[i].CostumeId == costumeId)
					return true;
			}
			return false;
		}

	}

}
