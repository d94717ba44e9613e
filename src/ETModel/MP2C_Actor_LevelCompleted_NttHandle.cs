/*
 * Hands the server's level-completed notice to GameControllerComponentSystem.GamerCompleted on the
 * shared GameControllerComponent instance.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_LevelCompleted_NttHandle : AMHandler<MP2C_Actor_LevelCompleted_Ntt>
	{
		protected override async ETTask Run(Session session, MP2C_Actor_LevelCompleted_Ntt message)
		{
			GameControllerComponentSystem.GamerCompleted(GameControllerComponent.Instance,message);
			await ETTask.CompletedTask;
		}
	}
}
