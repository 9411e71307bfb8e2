// Stand-in for the host ERP client framework: search options and the search engine.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Ice.Lib.Framework;

namespace Ice.Lib.Searches
{
	public interface ISearch { }

	public enum SearchMode { UI, Runtime }
	public enum DataSetMode { ListDataSet, SingleDataSet }
	public enum SearchDataSetMode { List, Dataset }

	public class NamedSearch
	{
		/// <summary>Table name to where clause.</summary>
		public Dictionary<string, string> WhereClauses { get; } = new Dictionary<string, string>();
	}

	public class SearchOptions
	{
		public SearchOptions(SearchMode searchMode)
		{
			SearchMode = searchMode;
		}

		public SearchMode SearchMode { get; set; }
		public string WhoCalledSearch { get; set; } = "";
		public object Sender { get; set; }
		public string SearchName { get; set; } = "";
		public string PreLoadSearchFilter { get; set; } = "";
		public NamedSearch NamedSearch { get; } = new NamedSearch();
		public DataSetMode DataSetMode { get; set; }
		public string StartsWithColumn { get; set; } = "";
		public string PrimaryTableName { get; set; } = "";
		public string Like { get; set; } = "";
		public DataSet DSDefined { get; set; }
		/// <summary>Rows a page; 0 for every row.</summary>
		public int PageSize { get; set; }
		public int AbsolutePage { get; set; }

		public static SearchOptions CreateRuntimeSearch(Dictionary<string, string> whereClauses, DataSetMode dataSetMode)
		{
			SearchOptions opts = new SearchOptions(SearchMode.Runtime) { DataSetMode = dataSetMode };
			foreach (KeyValuePair<string, string> clause in whereClauses)
			{
				opts.NamedSearch.WhereClauses.Add(clause.Key, clause.Value);
			}
			return opts;
		}
	}

	public class EpiSearchColumn
	{
		public EpiSearchColumn(string column, int width, int displayIndex)
		{
			Column = column;
			Width = width;
			DisplayIndex = displayIndex;
		}
		public string Column { get; }
		public int Width { get; }
		public int DisplayIndex { get; }
	}

	public class EpiSearchEngine
	{
		readonly EpiBaseAdapter adapter;

		public EpiSearchEngine(EpiBaseAdapter adapter)
		{
			this.adapter = adapter;
		}

		/// <summary>ANDs the preload filter, as a starts-with condition, into the primary table's where clause and clears it.</summary>
		public static void ApplyAutoSearchFilter(SearchOptions opts)
		{
			opts.NamedSearch.WhereClauses[opts.PrimaryTableName] = WhereClause(opts, opts.PreLoadSearchFilter);
			opts.PreLoadSearchFilter = "";
		}

		static string WhereClause(SearchOptions opts, string startsWith)
		{
			string where;
			opts.NamedSearch.WhereClauses.TryGetValue(opts.PrimaryTableName, out where);
			if (startsWith.Length == 0)
			{
				return where ?? "";
			}
			string condition = opts.StartsWithColumn + " LIKE '" + startsWith.Replace("'", "''") + "%'";
			return string.IsNullOrEmpty(where) ? condition : "(" + where + ") AND " + condition;
		}

		public DataSet SearchIt(SearchOptions opts)
		{
			return Search(opts, WhereClause(opts, ""));
		}

		DataSet Search(SearchOptions opts, string whereClause)
		{
			bool morePages;
			DataSet page = adapter.GetList(whereClause, opts, out morePages);
			if (opts.DSDefined == null)
			{
				return page;
			}
			opts.DSDefined.Merge(page);
			return opts.DSDefined;
		}

		/// <summary>Shows the search form modally; on OK the selected rows go to the adapter's search datasets.</summary>
		public DialogResult ShowDialog(EpiSearchForm form, SearchOptions opts)
		{
			DataSet results = null;
			EventHandler search = delegate
			{
				opts.DSDefined?.Clear();
				results = Search(opts, WhereClause(opts, form.StartsWithBox.Text));
				form.Grid.DataSource = results.Tables[opts.PrimaryTableName];
			};
			form.SearchButton.Click += search;
			try
			{
				form.StartsWithBox.Text = opts.PreLoadSearchFilter;
				form.Grid.DataSource = null;
				if (opts.PreLoadSearchFilter.Length > 0)
				{
					search(null, EventArgs.Empty);
				}
				DialogResult result = form.ShowDialog();
				if (result == DialogResult.OK && results != null)
				{
					DataSet chosen = results.Clone();
					foreach (DataGridViewRow row in form.Grid.SelectedRows)
					{
						chosen.Tables[opts.PrimaryTableName].ImportRow(((DataRowView)row.DataBoundItem).Row);
					}
					adapter.LoadUserResults(chosen, opts);
				}
				return result;
			}
			finally
			{
				form.SearchButton.Click -= search;
			}
		}
	}
}
