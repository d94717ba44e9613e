/*
 * Hands the server's level reset message to GameControllerComponentSystem.MapReset on the shared
 * GameControllerComponent.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_LevelResetHandle : AMHandler<MP2C_Actor_LevelReset>
	{
		protected override async ETTask Run(Session session, MP2C_Actor_LevelReset message)
		{
			GameControllerComponentSystem.MapReset(GameControllerComponent.Instance,message);
			await ETTask.CompletedTask;
		}
	}
}
