// Stand-in for the host ERP client framework: a plain search dialog. A starts-with box and a
// Search button at the top, the result grid below, then OK and Cancel.
using System.Drawing;
using System.Windows.Forms;

namespace Ice.Lib.Searches
{
	public class EpiSearchForm : Form
	{
		public readonly TextBox StartsWithBox = new TextBox { Dock = DockStyle.Fill };
		public readonly Button SearchButton = new Button { Text = "Search", Dock = DockStyle.Right, Width = 80 };
		public readonly DataGridView Grid = new DataGridView
		{
			Dock = DockStyle.Fill,
			AutoGenerateColumns = false,
			AllowUserToAddRows = false,
			ReadOnly = true,
			SelectionMode = DataGridViewSelectionMode.FullRowSelect,
		};

		public EpiSearchForm()
		{
			Size = new Size(640, 400);
			Panel top = new Panel { Dock = DockStyle.Top, Height = 32, Padding = new Padding(4) };
			top.Controls.Add(StartsWithBox);
			top.Controls.Add(SearchButton);
			Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
			Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
			FlowLayoutPanel bottom = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
			bottom.Controls.Add(cancel);
			bottom.Controls.Add(ok);
			Controls.Add(Grid);
			Controls.Add(top);
			Controls.Add(bottom);
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public void ClearEpiSearchColumns()
		{
			Grid.Columns.Clear();
		}

		/// <summary>Adds a grid column; the last one fills the rest of the grid's width.</summary>
		public void SetEpiSearchColumn(EpiSearchColumn column, bool last = false)
		{
			DataGridViewTextBoxColumn gridColumn = new DataGridViewTextBoxColumn
			{
				Name = column.Column,
				HeaderText = column.Column,
				DataPropertyName = column.Column,
				Width = column.Width,
			};
			Grid.Columns.Add(gridColumn);
			gridColumn.DisplayIndex = column.DisplayIndex;
			if (last)
			{
				gridColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}
		}
	}
}
