using ZalviMex.NetworkData;

/// <summary>
/// A stack of one material the player owns: the table row in Info plus the UUID and the count.
/// </summary>
public class unitMaterial
{
	public int Count = 0;
	/// <summary>素材在DB中的基礎資料</summary>
	public baseMaterial Info = new baseMaterial();
	public string UUID = string.Empty;

	public void Material_SetInfo(int _dataID)
	{
		Info = ManagerData.GameData.GetMaterial(_dataID);
	}

	public void SetData(MaterialData inData)
	{
		Info = ManagerData.GameData.GetMaterial(inData.material_id);
		UUID = inData.material_uuid;
		// The difference is taken before Count is replaced; the first call gives the full count.
		inData.CountDiff = inData.material_count - Count;
		Count = inData.material_count;
	}

	public int DataID { get { return Info.ID; } }
	public string Name { get { return Info.Name; } }
	public E_Specialty Specialty { get { return Info.Specialty; } }
	public int Star { get { return Info.Star; } }
	public string Icon { get { return Info.IconID; } }
	public string Picture { get { return Info.PictureID; } }
	public string Description { get { return Info.Description; } }
}
