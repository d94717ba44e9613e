/*
 * Hands incoming position and state data to GamerComponentSystem.SyncGamers on the scene's
 * GamerComponent.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_SyncPR_NttHandle : AMHandler<MP2C_Actor_SyncPR_Ntt>
	{
		protected override async ETTask Run(Session session, MP2C_Actor_SyncPR_Ntt message)
		{
			GamerComponentSystem.SyncGamers(Game.Scene.GetComponent<GamerComponent>(), message);
			await ETTask.CompletedTask;
		}
	}
}
