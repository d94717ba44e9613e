/*
 * Hands the server's gamer state sync to GameControllerComponentSystem.SyncGameState on the shared
 * GameControllerComponent instance.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_SyncGamerState_NttHandle : AMHandler<Actor_SyncGamerState_Ntt>
	{
		protected override async ETTask Run(Session session, Actor_SyncGamerState_Ntt message)
		{
			GameControllerComponentSystem.SyncGameState(GameControllerComponent.Instance,message);
			await ETTask.CompletedTask;
		}
	}
}
