// Stand-in for TDGAAccount and AccountType (TalkingData Game Analytics SDK): the analytics account; setting it is written to the log.
using UnityEngine;

public enum AccountType
{
    ANONYMOUS = 0,
}

public class TDGAAccount
{
    private readonly string accountId;

    private TDGAAccount(string accountId)
    {
        this.accountId = accountId;
    }

    public static TDGAAccount SetAccount(string accountId)
    {
        Debug.Log("[TalkingData] account: " + accountId);
        return new TDGAAccount(accountId);
    }

    public void SetAccountType(AccountType type)
    {
        Debug.Log("[TalkingData] account " + accountId + " type: " + type);
    }
}
