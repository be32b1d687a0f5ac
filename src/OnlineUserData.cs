/*
 * Holds one player's online profile and team record as plain public fields. It also keeps a static
 * store of unlockable profile tags (achievements) backed by PlayerPrefs. AchiveList is a flat
 * table of 231 rows, each holding a tag word and its unlock-condition text, and AchiveTag0 through
 * AchiveTag5 repeat it as six consecutive slices: rows 0-45, 46-72, 73-91, 92-163, 164-179 and
 * 180-230. A row's unlocked state is stored under ACHIEVE_OPEN plus its flat row number, and
 * per-type progress counters are stored under ACHIEVE_INT plus the ACHIEVE_TYPE ordinal. Typed
 * calls first run CheckIndexBase, which sets the shared IndexBase that turns a type plus a tier
 * into a flat row, and newly unlocked rows collect in newAchieveList, which is persisted as a
 * comma-separated string.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


/// <summary>
/// Unity component whose public fields Unity serializes. The instance fields only carry data; every
/// method is static and works on PlayerPrefs and the static lists, so all instances and scenes
/// share one achievement state.
/// </summary>
public class OnlineUserData : MonoBehaviour {

    /// <summary>
    /// ユーザー名
    /// </summary>
    public string name;
    
    /// <summary>
    /// ユニフォームNO
    /// </summary>
    public int uniformNo;

    /// <summary>
    /// ボールNO
    /// </summary>
    public int ballNo;

    /// <summary>
    /// フォーメーションNO
    /// </summary>
    public int formationNo;

    /// <summary>
    /// 住所
    /// </summary>
    public int address;

    /// <summary>
    /// 学年
    /// </summary>
    public int foundationDay;

    /// <summary>
    /// チームストーリー
    /// </summary>
    public string teamData;
    
    /// <summary>
    /// トータル勝利数
    /// </summary>
    public int totalWin;

    /// <summary>
    /// トータル敗北数
    /// </summary>
    public int totalLose;

    /// <summary>
    /// トータル引分数
    /// </summary>
    public int totalDraw;

    /// <summary>
    /// 週間勝利数
    /// </summary>
    public int weeklyWin;

    /// <summary>
    /// 週間敗北数
    /// </summary>
    public int weeklyLose;

    /// <summary>
    /// 戦術NO
    /// </summary>
    public int tactics;

    /// <summary>
    /// 実績1
    /// </summary>
    public int achieve1;

    /// <summary>
    /// 実績2
    /// </summary>
    public int achieve2;

    /// <summary>
    /// 実績連結
    /// </summary>
    public int achieveLink;

    /// <summary>
    /// 連続してオンライン対戦をしていない回数
    /// </summary>
    public int noBattle;



    /// <summary>
    /// 実績の種類
    /// </summary>
    public enum ACHIEVE_TYPE 
    {
        /// <summary>
        /// 収集アイテムを開放している種類数を活用
        /// </summary>
        OPEN_ITEM,
        /// <summary>
        /// ユニフォームを開放している種類数を活用
        /// </summary>
        OPEN_UNIFORM,
        /// <summary>
        /// 総合対戦回数を活用
        /// </summary>
        ONLINE_BATTLE_NUM,
        /// <summary>
        /// 総合対戦勝利回数を活用
        /// </summary>
        ONLINE_BATTLE_WIN,
        /// <summary>
        /// 総合対戦敗北回数を活用
        /// </summary>
        ONLINE_BATTLE_LOSE,
        /// <summary>
        /// 週間勝利回数
        /// </summary>
        ONLINE_WEEKLY_WIN,
        /// <summary>
        /// 週間得点率
        /// </summary>
        ONLINE_WEEKLY_SCORE,
        /// <summary>
        /// 都道府県単位の優勝をしているかを活用
        /// </summary>
        TOURNAMENT_PREFECTURES_CHAMPION,
        /// <summary>
        /// 全国単位の優勝をしているかを活用
        /// </summary>
        TOURNAMENT_NATIONAL_CHAMPION,
        /// <summary>
        /// 全国単位チャンピオンの連続性を活用
        /// </summary>
        TOURNAMENT_NATIONAL_CHAMPION_CONTINUITY,
    }

    /// <summary>
    /// 性別（※全角文字使用。要注意。）
    /// </summary>
    public static string[] GenderList = new string[]{ "男", "女", };

    /// <summary>
    /// 好きな教科
    /// </summary>
    public static string[] SubjectList = new string[] { "国語", "数学", "社会", "英語", "理科", "音楽", "美術", "体育", "技術", "家庭", "道徳",};

    /// <summary>
    /// 部活動（前ページに記載している Resources.Global.clubList の配列の並び順と、必ず同じ並びにすること）
    /// </summary>
    public static string[] ClubList = new string[] {　
		"野球部", "サッカー部", "テニス部", "卓球部", "陸上部",     
        "柔道部", "水泳部", "バレー部", "バスケ部", "吹奏楽部",
		"美術部", "演劇部", "書道部", "帰宅部", "生徒会執行部",
		"漫画アニメ部", "情報処理部", "軽音部", "剣道部",
	};

    /// <summary>
    /// 部活動（並びがあいうえお順」。タグだけで抽出した際に利用）
    /// </summary>
    public static string[] ClubListSort = new string[] {　
        "野球部", "サッカー部", "テニス部", "卓球部", "陸上部",
        "柔道部", "剣道部", "水泳部", "バレー部", "バスケ部",
        "吹奏楽部", "軽音部", "美術部", "演劇部", "書道部",
        "情報処理部", "漫画アニメ部", "帰宅部", "生徒会執行部",
    };

    /// <summary>
    /// 住所 
    /// </summary>
    public static string[] AddressList = new string[]
    {
        "北海道", "青森", "岩手", "宮城", "秋田",
        "山形", "福島", "茨城", "栃木", "群馬",
        "埼玉", "千葉", "東京", "神奈川", "新潟",
        "富山", "石川", "福井", "山梨", "長野",
        "岐阜", "静岡", "愛知", "三重", "滋賀",
        "京都", "大阪", "兵庫", "奈良", "和歌山",
        "鳥取", "島根", "岡山", "広島", "山口",
        "徳島", "香川", "愛媛", "高知", "福岡",
        "佐賀", "長崎", "熊本", "大分", "宮崎",
        "鹿児島", "沖縄",
    };

    /// <summary>
    /// Tactic phrases addressed by position, 0 through 3.
    /// </summary>
    public static string[] TacticsList = new string[]
    {
        "バランスよく戦おう！", "ガンガン攻めよう！", 
        "慎重に対処！", "テクニックで翻弄！",
    };

    /// <summary>
    /// リスト
    /// OnlineUserData.AchiveListで検索
    /// </summary>
    public static string[,] AchiveList = new string[,]
    {
        //タグの種類, Achive No
        //未選択
        {string.Empty, "[最初から選択可]"},

        //1 名詞（人）[無記載]
        //人
        {"初心者", "[最初から選択可]"}, {"小学生", "[最初から選択可]"}, {"中学生", "[最初から選択可]"}, {"高校生", "[最初から選択可]"}, {"大学生", "[最初から選択可]"},
        {"社会人", "[最初から選択可]"}, {"無職", "[最初から選択可]"}, {"青年", "[最初から選択可]"}, {"中年", "[最初から選択可]"}, {"老人", "[最初から選択可]"},
        {"少年", "[最初から選択可]"}, {"少女", "[最初から選択可]"},
        {"男", "[最初から選択可]"}, {"女", "[最初から選択可]"},
        {"お兄さん", "[最初から選択可]"}, {"お姉さん", "[最初から選択可]"}, {"おじさん", "[最初から選択可]"}, {"おばさん", "[最初から選択可]"},
        {"紳士", "[最初から選択可]"}, {"淑女", "[最初から選択可]"}, {"王", "[最初から選択可]"}, {"姫", "[最初から選択可]"},
        {"ヒーロー", "[最初から選択可]"}, {"ヒロイン", "[最初から選択可]"},
        {"アイドル", "[最初から選択可]"}, {"友達", "[最初から選択可]"}, {"ライバル", "[最初から選択可]"}, {"精霊", "[最初から選択可]"},

        //アイテム
        {"かけだし", "[強化アイテムを5種類解放]"}, {"コレクター", "[強化アイテムを10種類解放]"}, {"マニア", "[強化アイテムを15種類解放]"}, {"博士", "[強化アイテムを20種類解放]"},
        {"ルーキー", "[ユニフォームを5種類解放]"}, {"アマチュア", "[ユニフォームを10種類解放]"}, {"プロ", "[ユニフォームを20種類解放]"}, {"レジェンド", "[ユニフォームを30種類解放]"},
        {"見習い", "[全国遠征を10回行う]"}, {"戦士", "[全国遠征を20回行う]"}, {"隊長", "[全国遠征を50回行う]"}, {"将軍", "[全国遠征を100回行う]"},
        {"勇者", "[全国遠征を200回行う]"}, {"英雄", "[全国遠征を500回行う]"}, {"伝説", "[全国遠征を1000回行う]"}, {"神", "[全国遠征を3000回行う]"}, {"最高神", "[全国遠征を5000回行う]"},
        
        //2 抽象名詞 [無記載]
        {"平凡", "[最初から選択可]"}, {"修行中", "[最初から選択可]"}, {"自称", "[最初から選択可]"}, {"化身", "[最初から選択可]"}, {"奇跡", "[最初から選択可]"},
        {"魔法", "[最初から選択可]"}, {"永遠", "[最初から選択可]"}, {"通称", "[最初から選択可]"}, {"集い", "[最初から選択可]"}, 

        //勝敗
        {"努力", "[全国遠征で10勝]"}, {"常連", "[全国遠征で30勝]"}, {"手練れ", "[全国遠征で60勝]"}, {"百戦錬磨", "[全国遠征で100勝]"},
        {"豪傑", "[全国遠征で300勝]"}, {"最強", "[全国遠征で600勝]"}, {"ラッキー", "[全国遠征で777勝]"}, {"一騎当千", "[全国遠征で1000勝]"}, {"無敵", "[全国遠征で1500勝]"}, {"天下無双", "[全国遠征で3000勝]"}, {"古今万勝", "[全国遠征で5000勝]"}, 
        {"逆境", "[全国遠征で10敗]"}, {"不屈", "[全国遠征で30敗]"}, {"闇", "[全国遠征で60敗]"}, {"修羅", "[全国遠征で100敗]"},
        {"不死", "[全国遠征で300敗]"}, {"ゾンビ", "[全国遠征で600敗]"}, {"死神", "[全国遠征で1000敗]"},

        //3 形容詞 [無記載]
        {"強い", "[最初から選択可]"}, {"弱い", "[最初から選択可]"}, {"やさしい", "[最初から選択可]"}, {"怖い", "[最初から選択可]"}, {"かっこいい", "[最初から選択可]"},
        {"可愛い", "[最初から選択可]"}, {"良い", "[最初から選択可]"}, {"悪い", "[最初から選択可]"}, {"速い", "[最初から選択可]"}, {"遅い", "[最初から選択可]"},
        {"明るい", "[最初から選択可]"}, {"暗い", "[最初から選択可]"}, {"好き", "[最初から選択可]"}, {"楽しい", "[最初から選択可]"}, {"すごい", "[最初から選択可]"},
        {"めずらしい", "[最初から選択可]"}, {"危ない", "[最初から選択可]"}, {"怪しい", "[最初から選択可]"}, {"恐ろしい", "[最初から選択可]"},

        //4 名詞（場所）[無記載]
        //地域 北海道-沖縄
        {"北海道", "[北海道を選択]"},　{"青森", "[青森を選択]"},　{"岩手", "[岩手を選択]"},　{"宮城", "[宮城を選択]"},　{"秋田", "[秋田を選択]"},
		{"山形", "[山形を選択]"},　{"福島", "[福島を選択]"},　{"茨城", "[茨城を選択]"},　{"栃木", "[栃木を選択]"},　{"群馬", "[群馬を選択]"},
		{"埼玉", "[埼玉を選択]"},　{"千葉", "[千葉を選択]"},　{"東京", "[東京を選択]"},　{"神奈川", "[神奈川を選択]"},　{"新潟", "[新潟を選択]"},
		{"富山", "[富山を選択]"},　{"石川", "[石川を選択]"},　{"福井", "[福井を選択]"},　{"山梨", "[山梨を選択]"},　{"長野", "[長野を選択]"},
		{"岐阜", "[岐阜を選択]"},　{"静岡", "[静岡を選択]"},　{"愛知", "[愛知を選択]"},　{"三重", "[三重を選択]"},　{"滋賀", "[滋賀を選択]"},
		{"京都", "[京都を選択]"},　{"大阪", "[大阪を選択]"},　{"兵庫", "[兵庫を選択]"},　{"奈良", "[奈良を選択]"},　{"和歌山", "[和歌山を選択]"},
		{"鳥取", "[鳥取を選択]"},　{"島根", "[島根を選択]"},　{"岡山", "[岡山を選択]"},　{"広島", "[広島を選択]"},　{"山口", "[山口を選択]"},
		{"徳島", "[徳島を選択]"},　{"香川", "[香川を選択]"},　{"愛媛", "[愛媛を選択]"},　{"高知", "[高知を選択]"},　{"福岡", "[福岡を選択]"},
		{"佐賀", "[佐賀を選択]"},　{"長崎", "[長崎を選択]"},　{"熊本", "[熊本を選択]"},　{"大分", "[大分を選択]"},　{"宮崎", "[宮崎を選択]"},
		{"鹿児島", "[鹿児島を選択]"},　{"沖縄", "[沖縄を選択]"},

        //場所
        {"海外", "[海外を選択]"}, {"日本", "[最初から選択可]"}, 
        {"世界", "[最初から選択可]"}, {"魔界", "[最初から選択可]"}, {"異世界", "[最初から選択可]"}, {"地上", "[最初から選択可]"}, {"海", "[最初から選択可]"},
        {"空", "[最初から選択可]"}, {"山", "[最初から選択可]"}, {"森", "[最初から選択可]"}, {"町", "[最初から選択可]"}, {"園", "[最初から選択可]"},
        {"社交場", "[最初から選択可]"}, {"砦", "[最初から選択可]"}, {"都", "[最初から選択可]"}, {"頂点", "[最初から選択可]"}, {"修行場", "[最初から選択可]"},
        {"戦場", "[最初から選択可]"}, {"楽園", "[最初から選択可]"}, {"地獄", "[最初から選択可]"}, {"たまり場", "[最初から選択可]"}, {"学び舎", "[最初から選択可]"},
        {"育成所", "[最初から選択可]"}, {"エデン", "[最初から選択可]"}, {"スクール", "[最初から選択可]"},

        //順位 一桁は更新時info取得内容を変更必要
        {"キング", "[全国遠征 週間勝利数1位]"}, {"エース", "[全国遠征 週間勝利数10位以内]"}, {"新星", "[全国遠征 週間勝利数100位以内]"}, 
        {"得点王", "[全国遠征 週間得点率1位]"}, {"MVP", "[全国遠征 週間得点率10位以内]"}, {"MOM", "[全国遠征 週間得点率100位以内]"},

        //トーナメント 一桁は更新時info取得内容を変更必要
        {"優勝校", "[トーナメント 都道府県大会優勝]"},  {"全国制覇", "[トーナメント 全国大会1回優勝]"}, {"常連", "[トーナメント 全国大会5回優勝]"},
        {"古豪", "[トーナメント 全国大会10回優勝]"}, {"名門", "[トーナメント 全国大会15回優勝]"}, {"強豪", "[トーナメント 全国大会20回優勝]"}, {"覇者", "[トーナメント 全国大会50回優勝]"},
        {"連覇", "[トーナメント 全国大会2連続優勝]"}, {"常勝", "[トーナメント 全国大会3連続優勝]"},　{"覇者", "[トーナメント 全国大会5連続優勝]"},

        //5 ランダム等(skip [無記載] [最初から選択可])
        {"サッカー", "[最初から選択可]"}, {"ボール", "[最初から選択可]"}, {"フィールド", "[最初から選択可]"}, {"ドリブラー", "[最初から選択可]"}, {"ストッパー", "[最初から選択可]"},
        {"ゴール", "[最初から選択可]"}, {"シュート", "[最初から選択可]"}, {"キーパー", "[最初から選択可]"}, {"GK", "[最初から選択可]"}, {"DF", "[最初から選択可]"}, 
        {"MF", "[最初から選択可]"}, {"FW", "[最初から選択可]"}, {"SB", "[最初から選択可]"}, {"黄金", "[最初から選択可]"}, {"プラチナ", "[最初から選択可]"}, {"世代", "[最初から選択可]"},
        {"手", "[最初から選択可]"}, {"足", "[最初から選択可]"}, {"右足", "[最初から選択可]"}, {"左足", "[最初から選択可]"}, {"使い", "[最初から選択可]"}, {"申し子", "[最初から選択可]"},
        {"コンビ", "[最初から選択可]"}, {"トリオ", "[最初から選択可]"}, {"カルテット", "[最初から選択可]"}, {"ゴールデン", "[最初から選択可]"},

        {"太陽", "[最初から選択可]"}, 
        {"アジア", "[最初から選択可]"}, {"ジャパン", "[最初から選択可]"}, 
        {"なでしこ", "[最初から選択可]"}, {"ドーハ", "[最初から選択可]"}, {"リアル", "[最初から選択可]"}, 
        {"司令塔", "[最初から選択可]"}, {"采配", "[最初から選択可]"}, {"ミラクル", "[最初から選択可]"}, {"悲劇", "[最初から選択可]"},
        {"稀代", "[最初から選択可]"}, 
        {"王子", "[最初から選択可]"}, {"皇帝", "[最初から選択可]"}, {"貴公子", "[最初から選択可]"}, {"魔術師", "[最初から選択可]"}, {"守護神", "[最初から選択可]"},
        {"巨人", "[最初から選択可]"}, {"サイボーグ", "[最初から選択可]"}, {"悪魔", "[最初から選択可]"}, {"重戦車", "[最初から選択可]"}, {"クラッキ", "[最初から選択可]"}, {"至宝", "[最初から選択可]"},
        {"赤い", "[最初から選択可]"}, {"黒い", "[最初から選択可]"}, {"白い", "[最初から選択可]"},
    };

    /// <summary>
    /// リスト(タグ1)
    /// </summary>
    public static string[,] AchiveTag0 = new string[,]
    {
        //未選択
        {string.Empty, "[最初から選択可]"},

        //人
        {"初心者", "[最初から選択可]"}, {"小学生", "[最初から選択可]"}, {"中学生", "[最初から選択可]"}, {"高校生", "[最初から選択可]"}, {"大学生", "[最初から選択可]"},
        {"社会人", "[最初から選択可]"}, {"無職", "[最初から選択可]"}, {"青年", "[最初から選択可]"}, {"中年", "[最初から選択可]"}, {"老人", "[最初から選択可]"},
        {"少年", "[最初から選択可]"}, {"少女", "[最初から選択可]"},
        {"男", "[最初から選択可]"}, {"女", "[最初から選択可]"},
        {"お兄さん", "[最初から選択可]"}, {"お姉さん", "[最初から選択可]"}, {"おじさん", "[最初から選択可]"}, {"おばさん", "[最初から選択可]"},
        {"紳士", "[最初から選択可]"}, {"淑女", "[最初から選択可]"}, {"王", "[最初から選択可]"}, {"姫", "[最初から選択可]"},
        {"ヒーロー", "[最初から選択可]"}, {"ヒロイン", "[最初から選択可]"},
        {"アイドル", "[最初から選択可]"}, {"友達", "[最初から選択可]"}, {"ライバル", "[最初から選択可]"}, {"精霊", "[最初から選択可]"},

        //アイテム
        {"かけだし", "[強化アイテムを5種類解放]"}, {"コレクター", "[強化アイテムを10種類解放]"}, {"マニア", "[強化アイテムを15種類解放]"}, {"博士", "[強化アイテムを20種類解放]"},
        {"ルーキー", "[ユニフォームを5種類解放]"}, {"アマチュア", "[ユニフォームを10種類解放]"}, {"プロ", "[ユニフォームを20種類解放]"}, {"レジェンド", "[ユニフォームを30種類解放]"},
        {"見習い", "[全国遠征を10回行う]"}, {"戦士", "[全国遠征を20回行う]"}, {"隊長", "[全国遠征を50回行う]"}, {"将軍", "[全国遠征を100回行う]"},
        {"勇者", "[全国遠征を200回行う]"}, {"英雄", "[全国遠征を500回行う]"}, {"伝説", "[全国遠征を1000回行う]"}, {"神", "[全国遠征を3000回行う]"}, {"最高神", "[全国遠征を5000回行う]"},
    };

    /// <summary>
    /// リスト(タグ2)
    /// </summary>
    public static string[,] AchiveTag1 = new string[,]
    {
        //2 抽象名詞
        {"平凡", "[最初から選択可]"}, {"修行中", "[最初から選択可]"}, {"自称", "[最初から選択可]"}, {"化身", "[最初から選択可]"}, {"奇跡", "[最初から選択可]"},
        {"魔法", "[最初から選択可]"}, {"永遠", "[最初から選択可]"}, {"通称", "[最初から選択可]"}, {"集い", "[最初から選択可]"}, 

        //勝敗
        {"努力", "[全国遠征で10勝]"}, {"常連", "[全国遠征で30勝]"}, {"手練れ", "[全国遠征で60勝]"}, {"百戦錬磨", "[全国遠征で100勝]"},
        {"豪傑", "[全国遠征で300勝]"}, {"最強", "[全国遠征で600勝]"}, {"ラッキー", "[全国遠征で777勝]"}, {"一騎当千", "[全国遠征で1000勝]"}, {"無敵", "[全国遠征で1500勝]"}, {"天下無双", "[全国遠征で3000勝]"}, {"古今万勝", "[全国遠征で5000勝]"}, 
        {"逆境", "[全国遠征で10敗]"}, {"不屈", "[全国遠征で30敗]"}, {"闇", "[全国遠征で60敗]"}, {"修羅", "[全国遠征で100敗]"},
        {"不死", "[全国遠征で300敗]"}, {"ゾンビ", "[全国遠征で600敗]"}, {"死神", "[全国遠征で1000敗]"},
    };

    /// <summary>
    /// リスト(タグ3)
    /// </summary>
    public static string[,] AchiveTag2 = new string[,]
    {
        //3 形容詞
        {"強い", "[最初から選択可]"}, {"弱い", "[最初から選択可]"}, {"やさしい", "[最初から選択可]"}, {"怖い", "[最初から選択可]"}, {"かっこいい", "[最初から選択可]"},
        {"可愛い", "[最初から選択可]"}, {"良い", "[最初から選択可]"}, {"悪い", "[最初から選択可]"}, {"速い", "[最初から選択可]"}, {"遅い", "[最初から選択可]"},
        {"明るい", "[最初から選択可]"}, {"暗い", "[最初から選択可]"}, {"好き", "[最初から選択可]"}, {"楽しい", "[最初から選択可]"}, {"すごい", "[最初から選択可]"},
        {"めずらしい", "[最初から選択可]"}, {"危ない", "[最初から選択可]"}, {"怪しい", "[最初から選択可]"}, {"恐ろしい", "[最初から選択可]"},
    };

    /// <summary>
    /// リスト(タグ4)
    /// </summary>
    public static string[,] AchiveTag3 = new string[,]
    {
        //地域 北海道-沖縄
        {"北海道", "[北海道を選択]"},　{"青森", "[青森を選択]"},　{"岩手", "[岩手を選択]"},　{"宮城", "[宮城を選択]"},　{"秋田", "[秋田を選択]"},
		{"山形", "[山形を選択]"},　{"福島", "[福島を選択]"},　{"茨城", "[茨城を選択]"},　{"栃木", "[栃木を選択]"},　{"群馬", "[群馬を選択]"},
		{"埼玉", "[埼玉を選択]"},　{"千葉", "[千葉を選択]"},　{"東京", "[東京を選択]"},　{"神奈川", "[神奈川を選択]"},　{"新潟", "[新潟を選択]"},
		{"富山", "[富山を選択]"},　{"石川", "[石川を選択]"},　{"福井", "[福井を選択]"},　{"山梨", "[山梨を選択]"},　{"長野", "[長野を選択]"},
		{"岐阜", "[岐阜を選択]"},　{"静岡", "[静岡を選択]"},　{"愛知", "[愛知を選択]"},　{"三重", "[三重を選択]"},　{"滋賀", "[滋賀を選択]"},
		{"京都", "[京都を選択]"},　{"大阪", "[大阪を選択]"},　{"兵庫", "[兵庫を選択]"},　{"奈良", "[奈良を選択]"},　{"和歌山", "[和歌山を選択]"},
		{"鳥取", "[鳥取を選択]"},　{"島根", "[島根を選択]"},　{"岡山", "[岡山を選択]"},　{"広島", "[広島を選択]"},　{"山口", "[山口を選択]"},
		{"徳島", "[徳島を選択]"},　{"香川", "[香川を選択]"},　{"愛媛", "[愛媛を選択]"},　{"高知", "[高知を選択]"},　{"福岡", "[福岡を選択]"},
		{"佐賀", "[佐賀を選択]"},　{"長崎", "[長崎を選択]"},　{"熊本", "[熊本を選択]"},　{"大分", "[大分を選択]"},　{"宮崎", "[宮崎を選択]"},
		{"鹿児島", "[鹿児島を選択]"},　{"沖縄", "[沖縄を選択]"},{"海外", "[海外を選択]"},

        //場所
        {"日本", "[最初から選択可]"},  
        {"世界", "[最初から選択可]"}, {"魔界", "[最初から選択可]"}, {"異世界", "[最初から選択可]"}, {"地上", "[最初から選択可]"}, {"海", "[最初から選択可]"},
        {"空", "[最初から選択可]"}, {"山", "[最初から選択可]"}, {"森", "[最初から選択可]"}, {"町", "[最初から選択可]"}, {"園", "[最初から選択可]"},
        {"社交場", "[最初から選択可]"}, {"砦", "[最初から選択可]"}, {"都", "[最初から選択可]"}, {"頂点", "[最初から選択可]"}, {"修行場", "[最初から選択可]"},
        {"戦場", "[最初から選択可]"}, {"楽園", "[最初から選択可]"}, {"地獄", "[最初から選択可]"}, {"たまり場", "[最初から選択可]"}, {"学び舎", "[最初から選択可]"},
        {"育成所", "[最初から選択可]"}, {"エデン", "[最初から選択可]"}, {"スクール", "[最初から選択可]"},
    };

    /// <summary>
    /// リスト(タグ5)
    /// </summary>
    public static string[,] AchiveTag4 = new string[,]
    {
        //順位 一桁は更新時info取得内容を変更必要
        {"キング", "[全国遠征 週間勝利数1位]"}, {"エース", "[全国遠征 週間勝利数10位以内]"}, {"新星", "[全国遠征 週間勝利数100位以内]"}, 
        {"得点王", "[全国遠征 週間得点率1位]"}, {"MVP", "[全国遠征 週間得点率10位以内]"}, {"MOM", "[全国遠征 週間得点率100位以内]"},

        //トーナメント
        {"優勝校", "[トーナメント 都道府県大会優勝]"},  {"全国制覇", "[トーナメント 全国大会1回優勝]"}, {"常連", "[トーナメント 全国大会5回優勝]"},
        {"古豪", "[トーナメント 全国大会10回優勝]"}, {"名門", "[トーナメント 全国大会15回優勝]"}, {"強豪", "[トーナメント 全国大会20回優勝]"}, {"覇者", "[トーナメント 全国大会50回優勝]"},
        {"連覇", "[トーナメント 全国大会2連続優勝]"}, {"常勝", "[トーナメント 全国大会3連続優勝]"},　{"覇者", "[トーナメント 全国大会5連続優勝]"},
    };

    /// <summary>
    /// リスト(タグ6)
    /// </summary>
    public static string[,] AchiveTag5 = new string[,]
    {
        //5 ランダム
        {"サッカー", "[最初から選択可]"}, {"ボール", "[最初から選択可]"}, {"フィールド", "[最初から選択可]"}, {"ドリブラー", "[最初から選択可]"}, {"ストッパー", "[最初から選択可]"},
        {"ゴール", "[最初から選択可]"}, {"シュート", "[最初から選択可]"}, {"キーパー", "[最初から選択可]"}, {"GK", "[最初から選択可]"}, {"DF", "[最初から選択可]"}, 
        {"MF", "[最初から選択可]"}, {"FW", "[最初から選択可]"}, {"SB", "[最初から選択可]"}, {"黄金", "[最初から選択可]"}, {"プラチナ", "[最初から選択可]"}, {"世代", "[最初から選択可]"},
        {"手", "[最初から選択可]"}, {"足", "[最初から選択可]"}, {"右足", "[最初から選択可]"}, {"左足", "[最初から選択可]"}, {"使い", "[最初から選択可]"}, {"申し子", "[最初から選択可]"},
        {"コンビ", "[最初から選択可]"}, {"トリオ", "[最初から選択可]"}, {"カルテット", "[最初から選択可]"}, {"ゴールデン", "[最初から選択可]"},

        {"太陽", "[最初から選択可]"}, 
        {"アジア", "[最初から選択可]"}, {"ジャパン", "[最初から選択可]"}, 
        {"なでしこ", "[最初から選択可]"}, {"ドーハ", "[最初から選択可]"}, {"リアル", "[最初から選択可]"}, 
        {"司令塔", "[最初から選択可]"}, {"采配", "[最初から選択可]"}, {"ミラクル", "[最初から選択可]"}, {"悲劇", "[最初から選択可]"},
        {"稀代", "[最初から選択可]"}, 
        {"王子", "[最初から選択可]"}, {"皇帝", "[最初から選択可]"}, {"貴公子", "[最初から選択可]"}, {"魔術師", "[最初から選択可]"}, {"守護神", "[最初から選択可]"},
        {"巨人", "[最初から選択可]"}, {"サイボーグ", "[最初から選択可]"}, {"悪魔", "[最初から選択可]"}, {"重戦車", "[最初から選択可]"}, {"クラッキ", "[最初から選択可]"}, {"至宝", "[最初から選択可]"},
        {"赤い", "[最初から選択可]"}, {"黒い", "[最初から選択可]"}, {"白い", "[最初から選択可]"},
    };

    /// <summary>
    /// 実績選択時の前置詞的の接続・中立の記号 [0] 中立 [1-15]=前置詞
    /// </summary>
    public static string[] AchiveLinkList = new string[] 
    {
        string.Empty, 
        "か", "が", "で", "と", "な", 
        "に", "の", "は", "も", "や",
        "を", "から", "ほど", "より", "&", 
        
    };

    /// <summary>
    /// ランキング報酬でユニフォームがプリントに利用する人型に使用する色
    /// </summary>
    public static int[] rankingRewardDifferentColorNo = new int[]{
            164, 167,
            
        };
    
    /// <summary>
    /// Prefix for the per-row unlock flag with the row number appended, so row 58 uses the key
    /// ACHIEVE_OPEN58, which holds 1 when the row is open and 0 or nothing when it is closed.
    /// </summary>
    static string ACHIEVE_OPEN = "ACHIEVE_OPEN";
    /// <summary>
    /// Prefix for the per-type progress counters with the ACHIEVE_TYPE ordinal appended, so
    /// ONLINE_BATTLE_WIN (ordinal 3) is stored under ACHIEVE_INT3. Reordering or inserting enum
    /// members therefore moves existing counters to other keys.
    /// </summary>
    static string ACHIEVE_INT = "ACHIEVE_INT";

    /// <summary>
    /// First AchiveList row of the group for the type last passed to CheckIndexBase. It is shared
    /// by all callers, so it means something only right after that call.
    /// </summary>
    static int IndexBase = 0;

    /// <summary>
    /// Rows unlocked since the list was last cleared, in unlock order. The unlock methods add a row
    /// only when its flag goes from 0 to 1. LoadNewAchieve and DeleteNewAchieve replace this object
    /// rather than clearing it, so references held elsewhere go stale.
    /// </summary>
    public static List<int> newAchieveList = new List<int>();
    /// <summary>
    /// IndexBaseで値を調整
    /// </summary>
    /// <param name="type"></param>
    static void CheckIndexBase(ACHIEVE_TYPE type)
    {
        // Each base is the first AchiveList row of that type's tier group, so the tier passed by
        // callers counts from 0. There is no default case, so a value outside the enum leaves
        // IndexBase as the previous call set it.
        switch(type)
        {
            // Item tiers 0 to 3 map to rows 29-32, which need 5, 10, 15 and 20 items; the uniform
            // group starts right after, at 33.
            case ACHIEVE_TYPE.OPEN_ITEM: IndexBase = 29; break;
            case ACHIEVE_TYPE.OPEN_UNIFORM: IndexBase = 33; break;
            // Expedition-count tiers run from row 37 to row 45: nine rows, from 10 up to 5000
            // battles.
            case ACHIEVE_TYPE.ONLINE_BATTLE_NUM: IndexBase = 37; break;
            case ACHIEVE_TYPE.ONLINE_BATTLE_WIN: IndexBase = 55; break;
            case ACHIEVE_TYPE.ONLINE_BATTLE_LOSE: IndexBase = 66; break;
            // Weekly win ranking rows: 164 is first place, 165 top 10 and 166 top 100. The
            // score-rate group follows at 167 in the same order.
            case ACHIEVE_TYPE.ONLINE_WEEKLY_WIN: IndexBase = 164; break;
            case ACHIEVE_TYPE.ONLINE_WEEKLY_SCORE: IndexBase = 167; break;
            // Prefectural victory is a single row, so only tier 0 applies to this type.
            case ACHIEVE_TYPE.TOURNAMENT_PREFECTURES_CHAMPION: IndexBase = 170; break;
            // National wins occupy rows 171 to 176 (1, 5, 10, 15, 20 and 50 titles), so tier 5 is
            // the last one inside this group; the consecutive-title rows 177-179 come next.
            case ACHIEVE_TYPE.TOURNAMENT_NATIONAL_CHAMPION: IndexBase = 171; break;
            case ACHIEVE_TYPE.TOURNAMENT_NATIONAL_CHAMPION_CONTINUITY: IndexBase = 177; break;
        }
    }

    /// <summary>
    /// 新規のアチーブがあるかを確認
    /// </summary>
    /// <returns></returns>
    public static bool CheckNewAchieve()
    {
        bool f = false;

        // True exactly when at least one unlock is waiting in memory; after loading a blank stored
        // value the list is empty and this returns false.
        if(newAchieveList.Count>0)
        {
            f = true;
        }
        return f;
    }

    /// <summary>
    /// 新規のアチーブを保存
    /// </summary>
    public static void SaveNewAchieve()
    {
        // Serializes the pending list as comma-separated decimals, so [58, 170] becomes "58,170".
        // An empty list yields an empty string, which LoadNewAchieve reads back as an empty list.
        int[] newAchieveArray = newAchieveList.ToArray();
        string[] parts = new string[newAchieveArray.Length];
        for(int i=0; i<newAchieveArray.Length; i++)
        {
            parts[i] = newAchieveArray[i].ToString();
        }
        // No PlayerPrefs.Save follows, so this write reaches disk whenever PlayerPrefs is next
        // saved.
        PlayerPrefs.SetString("NEW_ACHIEVE_FLG", string.Join(",", parts));
    }
    
    /// <summary>
    /// 新規のアチーブを取得
    /// </summary>
    public static void LoadNewAchieve()
    {
        // A missing key reads as the empty default, the same as a saved empty list.
        string loadList = PlayerPrefs.GetString("NEW_ACHIEVE_FLG", string.Empty);
        if(loadList==string.Empty)
        {
            // A new list replaces whatever object the field held before.
            newAchieveList = new List<int>();
        }
        else
        {
            // Splits on commas and parses each piece with int.Parse, which throws on any piece
            // that is not a decimal integer. newAchieveList is assigned only after the loop, so on
            // such a failure it keeps its previous contents.
            string[] parts = loadList.Split(new char[] { ',' });
            int[] newachive = new int[parts.Length];
            for(int i=0; i<newachive.Length; i++)
            {
                newachive[i] = int.Parse(parts[i]);
            }
            newAchieveList = new List<int>(newachive);
        }
    }

    /// <summary>
    /// Clears the pending unlocks both in memory and in storage. The unlock flags stay set, so
    /// these rows are not reported as new again.
    /// </summary>
    public static void DeleteNewAchieve()
    {
        newAchieveList = new List<int>();
        PlayerPrefs.SetString("NEW_ACHIEVE_FLG", string.Empty);
    }

    /// <summary>
    /// 見つけた実績を開放
    /// </summary>
    /// <param name="index"></param>
    public static void OpenAchieve(int index, bool defaultFlg=false)
    {
        // Only a closed row changes: a second call for the same index neither rewrites the flag
        // nor queues the row again. Like the other flag writes, it is not followed by a Save.
        if(PlayerPrefs.GetInt(OnlineUserData.ACHIEVE_OPEN+index, 0)==0)
        {
            PlayerPrefs.SetInt(OnlineUserData.ACHIEVE_OPEN+index, 1);
            // Default unlocks set the flag silently, so the starting tags are never queued as new.
            if(!defaultFlg)
            {
                newAchieveList.Add(index);
            }
        }
    }

    /// <summary>
    /// 見つけた実績が開放されているか調べる
    /// </summary>
    /// <param name="index"></param>
    public static bool CheckOpenAchieve(int index)
    {
        bool f = false;

        // Only the stored value 1 counts as open; a missing key reads as 0.
        if(PlayerPrefs.GetInt(OnlineUserData.ACHIEVE_OPEN+index, 0)==1)
        {
            f = true;
        }
        
        return f;
    }

    /// <summary>
    /// 最初から選択可の実績はデフォルトで開放
    /// </summary>
    public static void DefaultOpenAchieve()
    {
        // Row 229 is set by the last loop below, so finding it open is taken to mean the default
        // pass already ran. AllOpenAchieve also sets it, and after that this method returns at
        // once.
        if(CheckOpenAchieve(229))
        {
            //既に開放済みなら終了
            return;
        }

        // Opens the start-available groups: people 0-28 (including the blank row 0), abstract
        // nouns 46-54, adjectives 73-91, places 140-163 and free words 180-230. These are exactly
        // the rows whose condition text is 最初から選択可; the earned rows between the ranges stay
        // closed.
        for(int i=0; i<=28; i++)
        {
            OpenAchieve(i, true);
        }

        for(int i=46; i<=54; i++)
        {
            OpenAchieve(i, true);
        }

        for(int i=73; i<=91; i++)
        {
            OpenAchieve(i, true);
        }

        // Starts at 140, one past 海外 at 139, so the prefecture rows 92-139 are left closed here.
        for(int i=140; i<=163; i++)
        {
            OpenAchieve(i, true);
        }

        for(int i=180; i<=230; i++)
        {
            OpenAchieve(i, true);
        }   
    }

    /// <summary>
    /// 全て開放
    /// </summary>
    public static void AllOpenAchieve()
    {
        // Walks every row from 0 to 230 with defaultFlg false. Each row that was still closed is
        // opened and also queued in newAchieveList, and OpenAchieve skips rows that are already
        // open.
        for(int i=0; i<AchiveList.GetLength(0); i++)
        {
            OpenAchieve(i, false);
        }  
    }

    /// <summary>
    /// 見つけた実績を開放（ユニフォーム・数値確認用）
    /// </summary>
    public static void OpenAchieveType(ACHIEVE_TYPE type, int index=0)
    {
        // Must run first, because it sets the shared IndexBase that the next line adds.
        CheckIndexBase(type);

        // Tier plus base gives the flat row: ONLINE_BATTLE_WIN with index 3 gives 55 + 3 = 58, the
        // 100-win row. Nothing bounds the tier, so callers keep it inside the group; index 4 for
        // OPEN_ITEM would reach row 33, the first uniform row.
        index += IndexBase;

        // Same once-only rule as OpenAchieve, but with no silent mode: every first unlock through
        // a type is queued as new.
        if(PlayerPrefs.GetInt(OnlineUserData.ACHIEVE_OPEN+index, 0)==0)
        {
            PlayerPrefs.SetInt(OnlineUserData.ACHIEVE_OPEN+index, 1);
            newAchieveList.Add(index);
        }
    }

    /// <summary>
    /// 見つけた実績が開放条件を充足済みか調べる（ユニフォーム・プリントにて利用）
    /// </summary>
    /// <param name="index"></param>
    public static bool CheckOpenAchieveType(ACHIEVE_TYPE type, int index=0)
    {
 
        CheckIndexBase(type);
        
        // Same row arithmetic as OpenAchieveType: OPEN_UNIFORM with index 2 reads row 35, the
        // 20-uniform row, and TOURNAMENT_NATIONAL_CHAMPION_CONTINUITY with index 1 reads row 178.
        index += IndexBase;


        bool f = false;

        // As in CheckOpenAchieve, only a stored 1 counts as open.
        if(PlayerPrefs.GetInt(OnlineUserData.ACHIEVE_OPEN+index, 0)==1)
        {
            f = true;
        }
        
        return f;
    }

    /// <summary>
    /// アチーブ用のDATAをセット
    /// </summary>
    /// <param name="type"></param>
    public static void SetAchieveInt(ACHIEVE_TYPE type, int num)
    {
        // The counter key below uses the enum ordinal, not IndexBase, so the base set here does
        // not change which key is written.
        CheckIndexBase(type);
        // Overwrites the counter outright, discarding any earlier total for this type.
        PlayerPrefs.SetInt(OnlineUserData.ACHIEVE_INT+((int)type), num);
        // Flushes to disk immediately, unlike the unlock-flag writes, which wait for the next
        // save.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// アチーブ用のDATAを増やす
    /// </summary>
    /// <param name="type"></param>
    public static void PlusAchieveInt(ACHIEVE_TYPE type, int num=1)
    {
        CheckIndexBase(type);
        // Read-modify-write on the stored counter, where a missing key starts at 0; the first
        // PlusAchieveInt(ONLINE_BATTLE_WIN) therefore stores 1 under ACHIEVE_INT3. num may be
        // negative, and the sum is plain int arithmetic, which wraps past int.MaxValue in an
        // unchecked context.
        int currentScore = PlayerPrefs.GetInt(OnlineUserData.ACHIEVE_INT+((int)type), 0);
        currentScore += num;

        PlayerPrefs.SetInt(OnlineUserData.ACHIEVE_INT+((int)type), currentScore);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// アチーブ用のDATAを取得
    /// </summary>
    /// <param name="type"></param>
    public static int GetAchieveInt(ACHIEVE_TYPE type)
    {
        CheckIndexBase(type);
        // Returns 0 for a type that was never set or increased. The counter methods only record
        // progress; none of them compares the value against tiers or unlocks rows.
        return PlayerPrefs.GetInt(OnlineUserData.ACHIEVE_INT+((int)type), 0);
    }
}
