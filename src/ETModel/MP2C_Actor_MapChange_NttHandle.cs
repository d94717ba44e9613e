/*
 * Hands the server's map change notice to GameControllerComponentSystem.MapChange on the shared
 * GameControllerComponent instance.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_MapChange_NttHandle : AMHandler<MP2C_Actor_MapChange_Ntt>
	{
		protected override async ETTask Run(Session session, MP2C_Actor_MapChange_Ntt message)
		{
			GameControllerComponentSystem.MapChange(GameControllerComponent.Instance,message);
			await ETTask.CompletedTask;
		}
	}
}
