/*
 * Hands the server's level-failed notice to GameControllerComponentSystem.GamerFailed on the
 * shared GameControllerComponent instance.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_LevelFailed_NttHandle : AMHandler<MP2C_Actor_LevelFailed_Ntt>
	{
		protected override async ETTask Run(Session session, MP2C_Actor_LevelFailed_Ntt message)
		{
			GameControllerComponentSystem.GamerFailed(GameControllerComponent.Instance,message);
			await ETTask.CompletedTask;
		}
	}
}
