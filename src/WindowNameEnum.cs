/// <summary>
/// ウィンドウ名
/// </summary>
public enum WindowNameEnum
{
	MypageTopWindow,
}
