/*
 * Immutable holder pairing an Emblem with an id, rarity and name, all fixed at construction.
 */
namespace Allavo.Domain.Emblem
{
	public class EmblemObject
	{
		public EmblemObject(Emblem emblem, int id, int rarity, string name)
		{
			Emblem = emblem;
			EmblemId = id;
			Rarity = rarity;
			Name = name;
		}

        public Emblem Emblem { get; private set; }
        public int EmblemId { get; private set; }
		public int Rarity { get; private set; }
		public string Name { get; private set; }
	}
}
