namespace Revolve.Utility.DataFormatter.Interface
{
    /// <summary>
    /// 文字列の変換を行うDataFormatterが持つインターフェース
    /// </summary>
    public interface IDataFormatter
    {
        /// <summary>
        /// dataObjectクラスのインスタンスを与え、エンコードされた文字列を返す
        /// </summary>
        string StringEncode<T>(T dataObject);

        /// <summary>
        /// エンコードされた文字列を与え、dataObjectクラスのインスタンスを返す
        /// </summary>
        T StringDecode<T>(string encodedString);
    }
}
