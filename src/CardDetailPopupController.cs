/// <summary>
/// 画面の中に置くカード詳細(カード詳細ダイアログと同じ表示)
/// </summary>
public class CardDetailPopupController : CardDetailDialog
{
}
