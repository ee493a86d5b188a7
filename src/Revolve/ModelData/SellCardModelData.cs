using Revolve.ModelData.Abstract;

namespace Revolve.ModelData
{
    /// <summary>
    /// 売却カード情報.
    /// </summary>
    public class SellCardModelData : ModelDataAbstract
    {
        /// <summary>
        /// カードID.
        /// </summary>
        public string CardId;

        /// <summary>
        /// 個数.
        /// </summary>
        public int Num;
    }
}
