using UnityEngine;

public class ModelSizeController : MonoBehaviour
{
    /// <summary>
    /// Metres to whole inches, then feet and inches as MeasureController writes them: 2.0 m gives
    /// 6' 6".
    /// </summary>
    public static string convertToFeetInch(float metres)
    {
        int inches = (int)(metres * 100 / 2.54);
        return (inches / 12) + "' " + (inches % 12) + "\"";
    }
}
