using System.Collections.Generic;

public partial class MissionSpawnManager
{
	/// <summary>
	/// The spawn list of a mission, made fresh on each call (Initialize and the pattern start change
	/// it). Boss and sequence missions are ended by their boss manager or final sequence, so their
	/// list is a single pause: their scenes build no enemy managers for the list to use. A henchmen
	/// mission meets the enemy types named here; TheEnd is no mission (it shows the credits) and
	/// shares the last list.
	/// </summary>
	public static SpawnTrigger[] GetSpawnTriggersForMission(MissionMap.Missions mission)
	{
		if (GetMissionType(mission) != MissionType.HenchmenBattle)
		{
			return new SpawnTrigger[] { new SpawnTrigger(EnemyType.Length, TriggerType.Pause, 0, 1f) };
		}

		switch (mission)
		{
		case MissionMap.Missions.Mission1:
			// A pair of lightning bridgers joins the first half's waves.
			List<SpawnTrigger> triggers = new List<SpawnTrigger>(Henchmen(mission, EnemyType.SnakeDrone_Unarmed, EnemyType.BreakAwaySnakeDrone_Unarmed));
			triggers.Insert(0, new SpawnTrigger(ShipGroupType.LightningBridgers, 5f));
			return triggers.ToArray();
		case MissionMap.Missions.Mission2:
			return Henchmen(mission, EnemyType.SnakeDrone_Unarmed, EnemyType.MinerDrone, EnemyType.SpiralDrone);
		case MissionMap.Missions.Mission4:
			return Henchmen(mission, EnemyType.BreakAwaySnakeDrone_Unarmed, EnemyType.SpiralDrone, EnemyType.SeekerDrone_Unarmed);
		case MissionMap.Missions.Mission5:
			return Henchmen(mission, EnemyType.MinerDrone, EnemyType.SeekerDrone_Unarmed, EnemyType.PurpleSaucer);
		case MissionMap.Missions.Mission7:
			return Henchmen(mission, EnemyType.SpiralDrone, EnemyType.PurpleSaucer, EnemyType.KamikazeSeeker_Unarmed);
		case MissionMap.Missions.Mission8:
			return Henchmen(mission, EnemyType.SeekerDrone_Unarmed, EnemyType.KamikazeSeeker_Unarmed, EnemyType.CyclingMiner);
		case MissionMap.Missions.Mission10:
			return Henchmen(mission, EnemyType.PurpleSaucer, EnemyType.CyclingMiner, EnemyType.BlueSeeker);
		case MissionMap.Missions.Mission11:
			return Henchmen(mission, EnemyType.KamikazeSeeker_Unarmed, EnemyType.BlueSeeker, EnemyType.MagnetMiner);
		case MissionMap.Missions.Mission13:
			return Henchmen(mission, EnemyType.CyclingMiner, EnemyType.MagnetMiner, EnemyType.SnakeSeekerSpreads);
		case MissionMap.Missions.Mission14:
			return Henchmen(mission, EnemyType.BlueSeeker, EnemyType.SnakeSeekerSpreads, EnemyType.CyclingMagnetMiner);
		case MissionMap.Missions.Mission16:
			return Henchmen(mission, EnemyType.MagnetMiner, EnemyType.CyclingMagnetMiner, EnemyType.LaserSpiral);
		case MissionMap.Missions.Mission17:
			return Henchmen(mission, EnemyType.SnakeSeekerSpreads, EnemyType.LaserSpiral, EnemyType.HomingGlider);
		case MissionMap.Missions.Mission19:
			return Henchmen(mission, EnemyType.CyclingMagnetMiner, EnemyType.HomingGlider, EnemyType.CyclingLaserBurstMiner);
		case MissionMap.Missions.Mission20:
			return Henchmen(mission, EnemyType.LaserSpiral, EnemyType.CyclingLaserBurstMiner, EnemyType.KamikazeBurstSeeker);
		case MissionMap.Missions.Mission22:
			return Henchmen(mission, EnemyType.HomingGlider, EnemyType.KamikazeBurstSeeker, EnemyType.LaserSeeker);
		case MissionMap.Missions.Mission23:
			return Henchmen(mission, EnemyType.CyclingLaserBurstMiner, EnemyType.LaserSeeker, EnemyType.SeekerMineMiner);
		case MissionMap.Missions.Mission25:
			return Henchmen(mission, EnemyType.KamikazeBurstSeeker, EnemyType.SeekerMineMiner, EnemyType.GreenSatellite);
		case MissionMap.Missions.Mission26:
			return Henchmen(mission, EnemyType.LaserSeeker, EnemyType.GreenSatellite, EnemyType.SwoopingRepeater);
		case MissionMap.Missions.Mission28:
			return Henchmen(mission, EnemyType.SeekerMineMiner, EnemyType.SwoopingRepeater, EnemyType.WaypointSpiral_GreenBullet);
		case MissionMap.Missions.Mission29:
			return Henchmen(mission, EnemyType.GreenSatellite, EnemyType.WaypointSpiral_GreenBullet, EnemyType.KamikazeSeeker_ChildSpawner);
		case MissionMap.Missions.Mission31:
			return Henchmen(mission, EnemyType.SwoopingRepeater, EnemyType.KamikazeSeeker_ChildSpawner, EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet);
		case MissionMap.Missions.Mission32:
			return Henchmen(mission, EnemyType.WaypointSpiral_GreenBullet, EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet, EnemyType.SpiralDrone_PlasmaPulse);
		case MissionMap.Missions.Mission34:
			return Henchmen(mission, EnemyType.KamikazeSeeker_ChildSpawner, EnemyType.SpiralDrone_PlasmaPulse, EnemyType.Cycling_PlasmaSpread);
		case MissionMap.Missions.Mission35:
			return Henchmen(mission, EnemyType.BreakAwaySnakeDrone_GreenSpreadBullet, EnemyType.Cycling_PlasmaSpread, EnemyType.WaypointSpiralDrone_PhotonLaserAlternator);
		case MissionMap.Missions.Mission37:
			return Henchmen(mission, EnemyType.SpiralDrone_PlasmaPulse, EnemyType.WaypointSpiralDrone_PhotonLaserAlternator, EnemyType.SeekerDrone_PhotonLaser);
		case MissionMap.Missions.Mission38:
			return Henchmen(mission, EnemyType.Cycling_PlasmaSpread, EnemyType.SeekerDrone_PhotonLaser, EnemyType.WaypointStrafer_PhotonLaserAlternator, EnemyType.SeekerTurret_PhotonLaser);
		case MissionMap.Missions.Mission40:
			return Henchmen(mission, EnemyType.WaypointSpiralDrone_PhotonLaserAlternator, EnemyType.SeekerTurret_PhotonLaser, EnemyType.WaypointStrafer_PhotonLaser, EnemyType.WaypointSpiralDrone_SpreadHoming);
		case MissionMap.Missions.Mission41:
			return Henchmen(mission, EnemyType.SeekerDrone_PhotonLaser, EnemyType.WaypointSpiralDrone_SpreadHoming, EnemyType.SideSwitcher_PlasmaAlternator, EnemyType.WaypointStrafer_PlasmaSpreadHoming);
		case MissionMap.Missions.Mission43:
			return Henchmen(mission, EnemyType.WaypointStrafer_PhotonLaserAlternator, EnemyType.WaypointStrafer_PlasmaSpreadHoming, EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside, EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside);
		case MissionMap.Missions.Mission44:
			return Henchmen(mission, EnemyType.SeekerTurret_PhotonLaser, EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Inside, EnemyType.Cycling_PlasmaSpreadHoming, EnemyType.Cycling_DrillChildSpawner);
		case MissionMap.Missions.Mission46:
			return Henchmen(mission, EnemyType.WaypointStrafer_PhotonLaser, EnemyType.Cycling_PlasmaSpreadHoming, EnemyType.Cycling_DrillChildSpawner, EnemyType.Cycling_PhotonLaserAlternator);
		default:
			return Henchmen(mission, EnemyType.SideSwitcher_PlasmaAlternator, EnemyType.WaypointPerimeterNavigatorTurret_PhotonLasers_Outside, EnemyType.Cycling_DrillChildSpawner, EnemyType.Cycling_PhotonLaserAlternator);
		}
	}

	/// <summary>
	/// Two halves, each a wave of every given type and a crate dropper, one after another on a
	/// timer, closed by a wave of the last type that waits until every ship is gone and ends on a
	/// checkpoint. LevelManager saves the checkpoint at the first and ends the mission at the second.
	/// Waves grow by one unit and come half a second sooner every twelve missions: 3 units 5 seconds
	/// apart at first, 6 units 3.5 seconds apart from Mission37.
	/// </summary>
	static SpawnTrigger[] Henchmen(MissionMap.Missions mission, params EnemyType[] types)
	{
		int tier = (int)mission / 12;
		int units = 3 + tier;
		float gap = 5f - tier * 0.5f;

		List<SpawnTrigger> triggers = new List<SpawnTrigger>();
		for (int half = 0; half < 2; half++)
		{
			for (int i = 0; i < types.Length; i++)
			{
				triggers.Add(new SpawnTrigger(types[i], TriggerType.Time, units, gap));
			}
			triggers.Add(new SpawnTrigger(EnemyType.WaypointCrateDropper, TriggerType.Time, 1, gap));
			triggers.Add(new SpawnTrigger(types[types.Length - 1], TriggerType.Sequential, units, gap, true));
		}
		return triggers.ToArray();
	}
}
