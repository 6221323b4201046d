using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace Assets.Code.Framework.Social
{
	/// <summary>
	/// A player on a social network. Every person made is remembered by id, so friends met on a
	/// leaderboard can be looked up later.
	/// </summary>
	public class Person
	{
		private static readonly Dictionary<string, Person> known = new Dictionary<string, Person>();

		public readonly SocialAccount Network;
		public readonly string Id;
		public readonly string Name;

		public Person(SocialAccount network, string id, string name)
		{
			Network = network;
			Id = id;
			Name = name;
			known[id] = this;
		}

		public static Person CreateFromUnitySocialUser(ILocalUser user)
		{
			return new Person(SocialAccount.GooglePlay, user.id, user.userName);
		}

		/// <summary>
		/// The person with this id, or null when none is known.
		/// </summary>
		public static Person GetPerson(string id)
		{
			Person person;
			return id != null && known.TryGetValue(id, out person) ? person : null;
		}
	}
}
