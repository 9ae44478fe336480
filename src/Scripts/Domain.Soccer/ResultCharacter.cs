/*
 * Parses one comma-separated character entry from the end-of-match text into six integer "before"
 * values.
 */
using System;

namespace Allavo.Domain.Soccer {
	public class ResultCharacter {
		public ResultCharacter(string data) {
			// The fields are, in order: id, character level, character exp, costume level, costume
			// exp and costume allavo. For example "5,3,120,2,40,7" gives CharaId 5. Fewer than six
			// fields, or text that is not a number, makes the parse throw.
			string[] strList = data.Split(',');
			CharaId = Int32.Parse(strList[0]);
			CharaBeforeLv = Int32.Parse(strList[1]);
			CharaBeforeExp = Int32.Parse(strList[2]);
			CostumeBeforeLv = Int32.Parse(strList[3]);
			CostumeBeforeExp = Int32.Parse(strList[4]);
			CostumeBeforeAllavo = Int32.Parse(strList[5]);
		}
		public int CharaId { get; private set; }
		public int CharaBeforeLv { get; private set; }
		public int CharaBeforeExp { get; private set; }
		public int CostumeBeforeLv { get; private set; }
		public int CostumeBeforeExp { get; private set; }
		public int CostumeBeforeAllavo { get; private set; }
	}
}
