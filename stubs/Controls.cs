// Stand-in for the Welririx platform (Welririx.UI.Web.Controls): the page's controls and the grid. Not the maker's code.
using System.Collections.Generic;
using System.Data;
using System.Web.UI.WebControls;

namespace Welririx.UI.Web.Controls
{
	public enum DataType
	{
		Int,
		String,
		Date,
	}

	/// <summary>
	/// A control of a page, with the applet's method that its event calls.
	/// </summary>
	public class Control
	{
		public string Handler { get; set; }
	}

	public class GridColumn
	{
		public GridColumn(string p_sKey, string p_sCaption)
		{
			Key = p_sKey;
			Caption = p_sCaption;
		}

		public string Key { get; }
		public string Caption { get; }
		public DataType DataType { get; set; }
		public bool HideAlways { get; set; }
		public string ToolTip { get; set; }
		public Unit Width { get; set; }
		public string Zoom { get; set; }
		public string ZoomColumn { get; set; }
	}

	/// <summary>
	/// A grid: its columns and the rows given to it.
	/// </summary>
	public class Grid : Control
	{
		public List<GridColumn> Columns { get; } = new List<GridColumn>();
		public int RefreshRate { get; set; }
		public bool MultiSelect { get; set; }
		public bool CanSort { get; set; }
		public string KeyColumn { get; set; }
		public Unit Width { get; set; }
		public DataTable Data { get; private set; }

		public void AddData(DataTable p_dtData)
		{
			Data = p_dtData;
		}
	}

	/// <summary>
	/// What the client posts for a grid: its selected rows.
	/// </summary>
	public class GridState
	{
		public List<GridRow> SelectedRows { get; } = new List<GridRow>();

		public class GridRow
		{
			public GridRow(DataRow p_drRow)
			{
				foreach (DataColumn dcColumn in p_drRow.Table.Columns)
				{
					Cells[dcColumn.ColumnName] = new GridCell { Value = p_drRow[dcColumn] };
				}
			}

			public Dictionary<string, GridCell> Cells { get; } = new Dictionary<string, GridCell>();
		}

		public class GridCell
		{
			public object Value;
		}
	}
}
