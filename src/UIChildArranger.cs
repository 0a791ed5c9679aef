/*
 * Lays out the children of its RectTransform in a grid and reruns whenever the transform is
 * flagged as changed. Each child's anchored position is a sum of several parts. These are its cell
 * position taken from its own size, the fixed offset, a per-column offset, offsets that grow with
 * child index and with row, and any NthOffset entries that match its column or its row.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class UIChildArranger : MonoBehaviour
{
	#region Unity Lifecycle

	public int ColumnCount;

	public Vector2 Offset;
	public Vector2 ColumnOffset;
	public Vector2 CumulativeOffset;
	public Vector2 CumulativeRowOffset;

	[Tooltip("Each row is treated equally (in Nth offsets) when checked. For example the first column on second row is treated as same as in first row. Does not apply to cumulative offsets.")]
	public bool ModuloColumnsOnly;

	public NthOffset[] NthColumnOffsets;
	public NthOffset[] NthRowOffsets;

	void Update()
	{
		if (transform.hasChanged) 
		{
			OrderChildren();
		}
	}

	#endregion

	void OrderChildren()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			// ColumnCount must be positive, because zero makes the division throw. For example,
			// with 3 columns child 4 sits at row 1, column 1.
			int row = i / ColumnCount;
			int column = i % ColumnCount;

			RectTransform child = (RectTransform)transform.GetChild(i);

			Vector2 cellSize = child.sizeDelta;
			// Each cell is sized from that child's own sizeDelta. Rows run downward, hence the
			// negative y.
			Vector2 cellPosition = new Vector2(cellSize.x * column, -cellSize.y * row);
			Vector2 columnOffset = ColumnOffset * column;
			Vector2 cumulativeOffset = CumulativeOffset * i;
			Vector2 cumulativeRowOffset = CumulativeRowOffset * row;
			Vector2 nthOffset = Vector2.zero;

			// With ModuloColumnsOnly, column Nth offsets test the column within its row. Otherwise
			// they test the overall child index, so Nth 3 matches children 2, 5 and 8.
			int columnIndex = ModuloColumnsOnly ? column : i;
			nthOffset += GetNthOffsets(columnIndex, NthColumnOffsets);
			nthOffset += GetNthOffsets(row, NthRowOffsets);

			child.anchoredPosition = cellPosition + Offset + columnOffset + cumulativeOffset + cumulativeRowOffset + nthOffset;
		}
	}

	/// <summary>
	/// Adds the offset of every entry whose Nth matches the index. An empty array gives zero.
	/// </summary>
	Vector2 GetNthOffsets(int index, NthOffset[] offsets)
	{
		Vector2 offsetSum = Vector2.zero;

		foreach (NthOffset offset in offsets)
		{
			offsetSum += offset.GetOffset(index);
		}

		return offsetSum;
	}
}
