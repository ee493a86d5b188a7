/*
 * Pairs each user mission row with its master mission for the three mission kinds, and further
 * limits event missions to their time window. All pairing goes through Join, which reads the
 * user's missions from the OutGameDataContainer singleton, so that container must exist.
 */
using System.Collections.Generic;
using System.Linq;
using Revolve.DataContainer;
using Revolve.ModelData;
using Revolve.Utility.MonoBehaviour;
using UniRx;

namespace Revolve.Models
{
	/// <summary>
	/// ユーザーのミッションの状態と、そのミッションのマスターの組
	/// </summary>
	public static class MissionManager
	{
		/// <summary>
		/// 開催中のイベントミッション
		/// </summary>
		public static List<Tuple<UserMissionModelData, MasterEventMissionModel>> GetEventMissions()
		{
			var now = System.DateTime.Now;
			return Join(MasterEventMissionModel.GetAllModel()).Where(x =>
			{
				var data = (MasterEventMissionModelData)x.Item2.ModelData;
				// A null StartAt sets no start limit and a null EndAt no end limit; the end is
				// exclusive, and times use the local DateTime.Now.
				return (data.StartAt ?? System.DateTime.MinValue) <= now && now < (data.EndAt ?? System.DateTime.MaxValue);
			}).ToList();
		}

		public static List<Tuple<UserMissionModelData, MasterNormalMissionModel>> GetNormalMissions()
		{
			return Join(MasterNormalMissionModel.GetAllModel());
		}

		public static List<Tuple<UserMissionModelData, MasterAchieveMissionModel>> GetAchieveMissions()
		{
			return Join(MasterAchieveMissionModel.GetAllModel());
		}

		/// <summary>
		/// ユーザーが持つミッションだけをマスターの順に組にする
		/// </summary>
		static List<Tuple<UserMissionModelData, T>> Join<T>(List<T> masters) where T : MasterMissionModel
		{
			var userMissions = SingletonMonoBehaviour<OutGameDataContainer>.Instance.Mission.UserMissionList;
			// Master order is kept; a master with no user row drops out, and one with two matching
			// user rows appears twice.
			return masters.SelectMany(master => userMissions.Where(user => user.MissionId == master.ModelData.MissionId)
				.Select(user => Tuple.Create(user, master))).ToList();
		}
	}
}
