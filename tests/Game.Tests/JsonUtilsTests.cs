/*
 * Checks JsonUtils' typed getters and their defaults.
 */
using LitJson;
using Xunit;

public class JsonUtilsTests
{
    [Fact]
    public void GetsValuesOutOfJsonDataAndDefaultsForMissingOrBadOnes()
    {
        JsonData json = JsonMapper.ToObject("{\"lv\":7,\"money\":\"12345678901\",\"name\":\"isle\",\"bad\":\"x\"}");
        Assert.Equal(7, JsonUtils.GetInt(json, "lv"));
        Assert.Equal(12345678901L, JsonUtils.GetLong(json, "money"));
        Assert.Equal("isle", JsonUtils.GetString(json, "name"));
        Assert.Equal(3, JsonUtils.GetInt(json, "missing", 3));
        // A key that is present but not a number yields 0, not the default 3, which only applies
        // to a missing key or null JSON.
        Assert.Equal(0, JsonUtils.GetInt(json, "bad", 3));
        Assert.Equal(5, JsonUtils.GetInt(null, "lv", 5));
    }
}
