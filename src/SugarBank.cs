/// <summary>
/// Keeps one shared sugar balance, created on first use of Instance, which callers set, add to,
/// check and spend. While allowNegative is on, spending and checks always succeed, and the spent
/// amounts go to cheatedSugar while the real balance stays unchanged.
/// </summary>
public class SugarBank
{
    public const int DefaultStartingSugar = 30;
    private static SugarBank instance;

    private int sugarAmount = DefaultStartingSugar;

    // for cheats
    public bool allowNegative = false;
    private int cheatedSugar = 0;

    public static SugarBank Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SugarBank();
            }

            return instance;
        }
    }

    public void SetSugarAmount(int Amount)
    {
        sugarAmount = Amount;
    }
    public void SetSugarAmountToDefault()
    {
        sugarAmount = DefaultStartingSugar;
    }

    public void AddSugar(int Amount)
    {
        sugarAmount += Amount;
    }

    public bool UseSugar(int Amount)
    {
        if (allowNegative) { cheatedSugar += Amount; return true; }
        // A spend that would take the balance below zero is refused and leaves the balance as it
        // was. For example, a balance of 30 with Amount 31 returns false.
        if (sugarAmount - Amount < 0) { return false; }
        sugarAmount -= Amount;
        return true;
    }

    public int GetSugarAmount()
    {
        return sugarAmount;
    }
    public bool EnoughSugarFor(int amount)
    {
        if (allowNegative) { return true; }
        // Uses the same test as UseSugar, so a true result here means the same spend will succeed.
        if (sugarAmount - amount < 0) { return false; }
        return true;
    }
}
