/*
 * Holder for the mission list and the action record that missions are judged against; the
 * constructor stores both by reference and nothing here changes them afterwards.
 */
using System.Collections.Generic;
using Revolve.ModelData;

namespace Revolve.DataContainer
{
    /// <summary>
    /// ユーザーのミッションの状態と、ミッションの条件になる戦績
    /// </summary>
    public class UserMissionData
    {
        public List<UserMissionModelData> UserMissionList { get; private set; }

        public UserActionDataModelData UserActionData { get; private set; }

        public UserMissionData(List<UserMissionModelData> missions, UserActionDataModelData actionData)
        {
            UserMissionList = missions;
            UserActionData = actionData;
        }
    }
}
