/*
 * Every frame, including in edit mode, sets this panel's height and switches its grid between one
 * fixed row and a fixed column count, based on screen orientation and how many children content
 * holds.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class materialGUIController : MonoBehaviour {

	public GridLayoutGroup grid;
	public GameObject content;

	#region Unity Methods
	void Update () {

		// Portrait with more than four items, or landscape with more than fifteen, gets a taller
		// multi-column grid; anything else gets a single row.
		if(Screen.width < Screen.height && content.transform.childCount > 4){
			GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 420);
			grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
			// Columns are the number of whole 140-unit cells that fit after 10 units of margin,
			// e.g. a width of 570 gives 560 / 140 = 4.
			int nColumns = ((int)(GetComponent<RectTransform>().rect.width-10))/140;
			grid.constraintCount = nColumns;
		}
		else{
			if(content.transform.childCount > 15){
				GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 400);
				grid.constraint = GridLayoutGroup.Constraint.FixedColumnCount;
				int nColumns = ((int)(GetComponent<RectTransform>().rect.width-10))/140;
				grid.constraintCount = nColumns;
			}
			else{
				GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 230);
				grid.constraint = GridLayoutGroup.Constraint.FixedRowCount;
				grid.constraintCount = 1;
			}
		}
	}
	#endregion
}
