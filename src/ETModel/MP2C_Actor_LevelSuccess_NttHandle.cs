/*
 * On a level success message, marks the current map done locally, but only if it is not already
 * marked and no skill is active. It then advances game progress and, when this client hosts,
 * reports a completion event.
 */
using System;
using UnityEngine;
using DG.Tweening;
using Object = UnityEngine.Object;

namespace ETModel
{
	[MessageHandlerAttribute]
	public class MP2C_Actor_LevelSuccess_NttHandle : AMHandler<MP2C_Actor_LevelSuccess>
	{
		protected override async ETTask Run(Session session, MP2C_Actor_LevelSuccess message)
		{
			if(!LocalDB.GetLevelState(GameControllerComponent.Instance.curMapConfig.MapName) && PlayerController.Instance.actor.actorSkill.CurSkill == SkillType.None)
				LocalDB.SetLevelState(GameControllerComponent.Instance.curMapConfig.MapName);
			// The post-increment compares the old value. With LevelNumber 2, progress 1 passes the
			// check, clears the skill and becomes 2. The next success fails the check but still
			// increments progress to 3.
			if(GameController.Instance.gameProgress++ < ClientStaticConfig.Instance.LevelNumber)
				PlayerController.Instance.ActorSkillSwitch(SkillType.None);
			if (Game.Scene.GetComponent<GamerComponent>().IsHost())
			{
				Reporter.Event(GameControllerComponent.Instance.curMapConfig.MapName + "Complete");
			}
			await ETTask.CompletedTask;
		}
	}
}
