/*
 * Builds a baseShopItem from one JSON row through Init, then checks that the columns present are
 * read and the absent ones keep their defaults.
 */
using Xunit;

public class ShopTableTests
{
    [Fact]
    public void ShopItemRowReadsItsColumnsAndKeepsDefaultsForMissingOptionalOnes()
    {
        var row = new baseShopItem();
        row.Init(new JSONObject("{\"ID\":7,\"Name\":\"Biscuit\",\"ShopKind\":1,\"ShopTime\":0,\"ShopValue\":5,\"IconID\":\"i\"," +
                                "\"PictureID\":\"p\",\"Description\":\"d\",\"CrystalPrice\":30,\"Price\":0,\"Enable\":true,\"EffectValue\":2}"));

        Assert.Equal(7, row.ID);
        Assert.Equal("Biscuit", row.Name);
        Assert.Equal(30, row.CrystalPrice);
        Assert.Equal(5, row.ShopValue);
        Assert.True(row.Enable);
        Assert.Equal(2, row.EffectValue);
        Assert.Equal(E_ShopItemEffect.None, row.EffectKind);
        // IdleIcon, EffectKind and IsCollectable are absent from the JSON, so these asserts pin
        // their defaults: an empty string, None and true.
        Assert.Equal(string.Empty, row.IdleIcon);
        Assert.True(row.IsCollectable);
    }
}
