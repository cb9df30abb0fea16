/*
 * Reads the map upgrade config: an open flag, a storage cap for each island, and a rate for each
 * island that multiplies five product values.
 */
using LitJson;

public class MapLevelUpData
{
    public int open;                    // 0:关闭升级, 1:开升级
    public int[,] upDatas;              // 升级后的矿产加成
    public float[] rate;                // 升级后的矿产加成倍率
    public int[] maxProduct;            // 每个岛的最大存储量
    public void Parse(JsonData json)
    {
        open = JsonUtils.GetInt(json, "open", 0);

        JsonData jsonArray = JsonUtils.GetJson(json, "maxProduct");
        maxProduct = new int[jsonArray.Count];

        for(int i = 0; i < maxProduct.Length; i++)
        {
            maxProduct[i] = JsonUtils.ToInt(jsonArray[i]);
        }
      
        json = JsonUtils.GetJson(json, "island");

        upDatas = new int[json.Count, 5];
        rate = new float[json.Count];
        for (int i = 0; i < json.Count; i++)
        {
            // Islands are keyed "1" to N, so the keys must run without gaps, and each island needs
            // at least five products. Results are truncated, so 33 * 1.5 = 49.5 becomes 49.
            JsonData data = json[(i + 1).ToString()];
            rate[i] = JsonUtils.GetFloat(data,"rate",0.0f);
            JsonData[] array = JsonUtils.GetArray(data, "product");
            for (int j = 0; j < 5; ++j)
            {
                upDatas[i, j] = (int)(JsonUtils.ToInt(array[j]) * rate[i]);
            }
        }
    }
}
