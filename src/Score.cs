using UnityEngine;

public class Score : MonoBehaviour {

	public GameObject[] Medals;

	public bool[] MedalsShow;
	
	// Use this for initialization
	void Start () {
       ShowTime();
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Shows exactly the first three medals; Medals and MedalsShow each need at least three entries
    /// or this throws.
    /// </summary>
    public void ShowTime()
    {
        for (int i = 0; i < 3; i++)
        {
            if (MedalsShow[i])
            {
                Medals[i].SetActive(true);
            }
            else
            {
                Medals[i].SetActive(false);
            }
        }
    }
}
