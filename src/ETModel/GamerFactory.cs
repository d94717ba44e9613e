/*
 * Builds a Gamer from a GamerInfo through ComponentFactory, then copies UserID and RoomID onto it.
 */
using UnityEngine;
namespace ETModel
{
	public static class GamerFactory
	{
		public static Gamer Create(GamerInfo gamerInfo)
		{
		    Gamer gamer = ComponentFactory.Create<Gamer, GamerInfo>(gamerInfo, true);
			gamer.UserID = gamerInfo.UserID;
			gamer.RoomID = gamerInfo.RoomID;
			return gamer;
		}
    }
}
