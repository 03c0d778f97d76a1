using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FeatureIcon : MonoBehaviour
{
  /// <summary>
  /// 角色職業UI
  /// 
  /// 半獸人FeatureIcon（0）：
  /// [Image 坦克] 
  /// 
  /// 獸人FeatureIcon（1）：
  /// [Image 輸出] 
  /// 
  /// 暗精靈FeatureIcon（2）：
  /// [Image 輔助] 
  /// </summary>
  public List<Image> Icons;

  /// <summary>
  /// 透過enum int 操控 隨職業轉換圖文內容同時開啟
  /// </summary>
  /// <param name="inFeature"></param>
  public void Refresh(E_Feature inFeature)
  {
    // The enum value is used directly as a list index, so Icons must stay in the same order as
    // E_Feature. Any value outside the list hides every icon.
    int index = (int)inFeature;
    for (int i = 0; i < Icons.Count; i++)
    {
      if (Icons[i] == null)
      {
        continue;
      }

      Icons[i].gameObject.SetActive(i == index);
    }
  }
}
