/*
 * Stores a destructible's id and health, and finds the first list entry with a given id by linear
 * scan, or null when none matches.
 */
using System.Collections.Generic;

namespace Pixel.Server.Clients.DogFight.Data
{
	public class Destructible
	{
		public int id;
		public int health;
		public Destructible(int ID, int Health)
		{
			id = ID;
			health = Health;
		}

		public static Destructible FindByID(ref List<Destructible> desList, int did)
		{
			foreach (Destructible dtb in desList)
			{
				if (dtb.id == did)
				{
					return dtb;
				}
			}
			return null;
		}
	}
}
