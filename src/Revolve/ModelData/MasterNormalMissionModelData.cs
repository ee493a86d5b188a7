using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// ノーマルミッション情報.
    /// </summary>
    public class MasterNormalMissionModelData : MasterMissionModelDataAbstract
    {
    }
}
