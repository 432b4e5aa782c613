using UnityEngine;

/// <summary>
/// The character's clothes, one ClothesTypes entry per slot, indexed by Type.
/// </summary>
public class Customizer : MonoBehaviour
{
    public ClothesTypes[] clothesTypes;

    /// <summary>
    /// Shows only the given item of the slot; a missing (null) item leaves the slot empty.
    /// </summary>
    public void ChangeClothes(int type, int itemID)
    {
        GameObject[] clothes = clothesTypes[type].clothes;
        for (int i = 0; i < clothes.Length; i++)
        {
            if (clothes[i] != null)
            {
                clothes[i].SetActive(i == itemID);
            }
        }
    }

    public enum Type
    {
        Hat,
        Hair,
        Face,
        Glasses,
        Beard,
        Top,
        Bottom,
        Shoes,
        Gloves,
        Back
    }
}
