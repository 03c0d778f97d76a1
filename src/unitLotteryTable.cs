/*
 * Defines lottery table data: a name, a chance, a gift list and one chance entry per quality
 * level.
 */
using System.Collections.Generic;

public class baseQualityChance
{
    public baseQualityChance()
    {
    }

    public int Quality { get; set; }
    public int Chance { get; set; }

    public void Init()
    {
        Quality = 1;
        Chance = 0;
    }
}

public class baseLotteryTable
{
    public baseLotteryTable()
    {
    }

    public string Name { get; set; }
    public int Chance { get; set; }
    public List<baseGift> Gifts { get; set; }
    public List<baseQualityChance> QualityChances { get; set; }

    public void Init()
    {
        Name = string.Empty;
        Chance = 0;
        Gifts = new List<baseGift>();
        QualityChances = new List<baseQualityChance>();

        // Init builds seven entries with qualities 1 through 7, each with a Chance of 0 until set
        // elsewhere.
        for (var i = 0; i < 7; i++)
        {
            var quality = new baseQualityChance();
            quality.Quality = i + 1;
            QualityChances.Add(quality);
        }
    }
}
