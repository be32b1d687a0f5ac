/// <summary>
/// ステージ（エリア）の一覧
/// </summary>
public class StageListManager : SingletonCustom<StageListManager>
{
	/// <summary>ステージ数（エリア番号0〜9）</summary>
	const int STAGE_NUM = 10;

	/// <summary>
	/// ステージ数
	/// </summary>
	public int GetStageNum()
	{
		return STAGE_NUM;
	}
}
