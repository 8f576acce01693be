/// <summary>
/// Two lottery category codes: 0 for normal, 1 for special.
/// </summary>
public class LotteryType {
	public const int NORMAL =0;			//ノーマルカテゴリ
	public const int SPECIAL = 1;	//ピックアップカテゴリ
}
