/*
 * Defines record types for traders, gifts, help text and marble suppression: CFG_Trader_fruit,
 * CFG_Gift_friend, CFG_HelpInfo, CFG_Help, CFG_Trader_exchange, CFG_MarbleSuppress, CFG_GiftGirl
 * and CFG_Hawker_Gift. Each is a sealed ConfigDataBase subtype whose values are mostly chapter
 * numbers, time values and integer lists. Several repeat the marblesNormal and marblesGood pair,
 * but they share no base beyond ConfigDataBase, so a change to that pair has to be made in each
 * type.
 */
using System.Collections.Generic;
using SuperConfig;

[System.Serializable]
public sealed class CFG_Trader_fruit:ConfigDataBase<CFG_Trader_fruit>
{
	private CFG_Trader_fruit(int id,string key):base(id,key) => Init(this);
	private CFG_Trader_fruit():base(0,null){}
	[Assignment]
    public int chapter { get; private set; }
	[Assignment]
    public int breakfastTime { get; private set; }
	[Assignment]
    public int lunchTime { get; private set; }
	[Assignment]
    public int dinnerTime { get; private set; }
	[Assignment]
    public int flashTimes { get; private set; }
	[Assignment]
    public int leaveTime { get; private set; }
    /// <summary>
    /// price, amount and the three marbles_Lib lists are separate lists with no length check here,
    /// so reading one index across them needs each list's count checked first.
    /// </summary>
    [Assignment]
    public List<int>  price { get; private set; }
    [Assignment]
    public List<int>  amount { get; private set; }
    [Assignment]
    public List<int>  marbles_Lib1 { get; private set; }
    [Assignment]
    public List<int>  marbles_Lib2 { get; private set; }
    [Assignment]
    public List<int>  marbles_Lib3 { get; private set; }
}

[System.Serializable]
public sealed class CFG_Gift_friend:ConfigDataBase<CFG_Gift_friend>
{
	private CFG_Gift_friend(int id,string key):base(id,key) => Init(this);
	private CFG_Gift_friend():base(0,null){}
	[Assignment]
    public int NPC { get; private set; }
	[Assignment]
    public int chapter { get; private set; }
    /// <summary>
    /// weightLeft and weightRight are independent integers; nothing here requires weightLeft to be
    /// at most weightRight.
    /// </summary>
    [Assignment]
    public int weightLeft { get; private set; }
    [Assignment]
    public int weightRight { get; private set; }
    [Assignment]
    public List<int>  marblesNormal { get; private set; }
    [Assignment]
    public List<int>  marblesGood { get; private set; }
}

[System.Serializable]
public sealed class CFG_HelpInfo:ConfigDataBase<CFG_HelpInfo>
{
	private CFG_HelpInfo(int id,string key):base(id,key) => Init(this);
	private CFG_HelpInfo():base(0,null){}
	[Assignment]
    public string description { get; private set; }
}
/// <summary>
/// CFG_Help has the same single description field as CFG_HelpInfo but is its own type, so a record
/// of one cannot be used where the other is expected.
/// </summary>
[System.Serializable]
public sealed class CFG_Help : ConfigDataBase<CFG_Help>
{
    private CFG_Help(int id, string key) : base(id, key) => Init(this);
    private CFG_Help() : base(0, null) { }
    [Assignment]
    public string description { get; private set; }
}

[System.Serializable]
public sealed class CFG_Trader_exchange:ConfigDataBase<CFG_Trader_exchange>
{
	private CFG_Trader_exchange(int id,string key):base(id,key) => Init(this);
	private CFG_Trader_exchange():base(0,null){}
	/// <summary>
	/// breakfastTime shares its name with the field in CFG_Trader_fruit, but this type is separate
	/// and has no chapter field.
	/// </summary>
	[Assignment]
    public int breakfastTime { get; private set; }
	[Assignment]
    public int free_Times { get; private set; }
}

[System.Serializable]
public sealed class CFG_MarbleSuppress:ConfigDataBase<CFG_MarbleSuppress>
{
	private CFG_MarbleSuppress(int id,string key):base(id,key) => Init(this);
	private CFG_MarbleSuppress():base(0,null){}
	[Assignment]
    public List<float>  suppress { get; private set; }
}

[System.Serializable]
public sealed class CFG_GiftGirl:ConfigDataBase<CFG_GiftGirl>
{
	private CFG_GiftGirl(int id,string key):base(id,key) => Init(this);
	private CFG_GiftGirl():base(0,null){}
	[Assignment]
    public int chapter { get; private set; }
    /// <summary>
    /// The three gift time fields are lists here, while CFG_Trader_fruit keeps its breakfast, lunch
    /// and dinner times as single integers.
    /// </summary>
    [Assignment]
    public List<int>  giftBreakfastTime { get; private set; }
    [Assignment]
    public List<int>  giftLunchTime { get; private set; }
    [Assignment]
    public List<int>  giftDinnerTime { get; private set; }
    [Assignment]
    public List<int>  marblesNormal { get; private set; }
    [Assignment]
    public List<int>  marblesGood { get; private set; }
}

[System.Serializable]
public sealed class CFG_Hawker_Gift:ConfigDataBase<CFG_Hawker_Gift>
{
	private CFG_Hawker_Gift(int id,string key):base(id,key) => Init(this);
	private CFG_Hawker_Gift():base(0,null){}
	[Assignment]
    public int chapter { get; private set; }
	[Assignment]
    public int flashTime { get; private set; }
	[Assignment]
    public int MaxNum { get; private set; }
    /// <summary>
    /// marblePrizePool is a third independent list beside marblesNormal and marblesGood; MaxNum is
    /// a plain integer and is not checked against any list length here.
    /// </summary>
    [Assignment]
    public List<int>  marblePrizePool { get; private set; }
    [Assignment]
    public List<int>  marblesNormal { get; private set; }
    [Assignment]
    public List<int>  marblesGood { get; private set; }
}
