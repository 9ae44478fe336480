/*
 * Holds eleven Unity Vector2 positions for one formation. Each is parsed from an "x,y" cell of a
 * tab-split row by GetTypePositionFromString.
 */
using UnityEngine;
using System;

namespace Allavo.Data.Master
{
    public class MasterFormationPositionRecord
    {
        /// <summary>
        /// Column 0 is the id. Columns 1 to 11 map in order to Type1Position through
        /// Type11Position.
        /// </summary>
        public MasterFormationPositionRecord(string[] data)
        {
            FormationId = int.Parse(data[0]);
            Type1Position = GetTypePositionFromString(data[1]);
            Type2Position = GetTypePositionFromString(data[2]);
            Type3Position = GetTypePositionFromString(data[3]);
            Type4Position = GetTypePositionFromString(data[4]);
            Type5Position = GetTypePositionFromString(data[5]);
            Type6Position = GetTypePositionFromString(data[6]);
            Type7Position = GetTypePositionFromString(data[7]);
            Type8Position = GetTypePositionFromString(data[8]);
            Type9Position = GetTypePositionFromString(data[9]);
            Type10Position = GetTypePositionFromString(data[10]);
            Type11Position = GetTypePositionFromString(data[11]);
        }

        public int FormationId { get; private set; }
        public Vector2 Type1Position { get; private set; }
        public Vector2 Type2Position { get; private set; }
        public Vector2 Type3Position { get; private set; }
        public Vector2 Type4Position { get; private set; }
        public Vector2 Type5Position { get; private set; }
        public Vector2 Type6Position { get; private set; }
        public Vector2 Type7Position { get; private set; }
        public Vector2 Type8Position { get; private set; }
        public Vector2 Type9Position { get; private set; }
        public Vector2 Type10Position { get; private set; }
        public Vector2 Type11Position { get; private set; }

        Vector2 GetTypePositionFromString(string data)
        {
            // Cells must be two integers separated by a comma, so "120,-40" becomes (120, -40). A
            // cell without a comma throws IndexOutOfRangeException, and a decimal value throws
            // FormatException because int.Parse is used.
            string[] xyValue = data.Split(',');
            // The parsed ints convert implicitly to the float components of Vector2.
            Vector2 point = new Vector2(int.Parse(xyValue[0]), int.Parse(xyValue[1]));
            return point;
        }
    }
}
