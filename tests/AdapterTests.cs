/*
 * xUnit tests that drive TaxValidationVendorAdapter end to end against the vendor service stub,
 * which reads vendors.xml through the session's application-server path. Each test builds a fresh
 * adapter with NewAdapter and, in most cases, runtime options with Runtime, then checks the
 * VendorID values that land in the adapter's datasets through Ids. The expected IDs assume seven
 * vendors, which the service sorts by VendorID: ACME, ALPEN, BAUER, BOLT, CIRRUS, DUVAL and O'NEIL
 * take positions 0 to 6. Dialog tests go through RunDialog, which acts as the user while
 * InvokeSearch waits in the modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Erp.Adapters;
using Ice.Lib.Framework;
using Ice.Lib.Searches;
using Xunit;

public class AdapterTests
{
	/// <summary>
	/// ReadXml resolves the relative default path against the current directory, so vendors.xml
	/// must sit in the test run's working directory.
	/// </summary>
	static TaxValidationVendorAdapter NewAdapter(string dataFile = "vendors.xml")
	{
		return new TaxValidationVendorAdapter(new SessionSender(new Ice.Core.Session("tester", dataFile)));
	}

	/// <summary>
	/// The where clause is keyed under the table name Vendor, and startsWith goes into
	/// PreLoadSearchFilter rather than into the clause itself.
	/// </summary>
	static SearchOptions Runtime(string where, string startsWith = "")
	{
		SearchOptions opts = SearchOptions.CreateRuntimeSearch(new Dictionary<string, string> { { "Vendor", where } }, DataSetMode.ListDataSet);
		opts.PreLoadSearchFilter = startsWith;
		return opts;
	}

	/// <summary>
	/// Casting each VendorID to string means a row with no VendorID throws here instead of failing
	/// an assertion.
	/// </summary>
	static string[] Ids(DataSet ds)
	{
		return ds.Tables["Vendor"].Rows.Cast<DataRow>().Select(row => (string)row["VendorID"]).ToArray();
	}

	// Connecting and datasets

	[Fact]
	public void SearchConnectsToTheVendorService()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		Assert.Equal(DialogResult.OK, adapter.InvokeSearch(Runtime("")));

		Erp.Proxy.BO.VendorImpl service = Assert.IsType<Erp.Proxy.BO.VendorImpl>(adapter.BusinessObject);
		adapter.BpmContext = new Ice.Bpm.Context.ContextDataSet();
		Assert.Same(adapter.BpmContext, service.BpmContext);
		Assert.Same(adapter.VendorList, adapter.GetCurrentDataSet(DataSetMode.ListDataSet));
		Assert.Same(adapter.VendorData, adapter.GetCurrentDataSet(DataSetMode.SingleDataSet));
		DataSet search = adapter.GetCurrentSearchDataSet(SearchDataSetMode.List);
		Assert.NotSame(adapter.VendorList, search);
		// The search dataset is expected to carry the contract name, with colons, under the
		// ServiceNamespace extended property.
		Assert.Equal("Erp:Contracts:VendorSvcContract", search.ExtendedProperties["ServiceNamespace"]);
		Assert.Equal("Vendor", adapter.VendorData.ExtendedProperties["ClassName"]);
		// An empty where clause selects every row, so all seven vendors reach VendorList.
		Assert.Equal(7, adapter.VendorList.Tables["Vendor"].Rows.Count);

		adapter.Dispose();
		Assert.Null(adapter.BusinessObject);
	}

	[Fact]
	public void MissingDataFileFailsTheConnection()
	{
		// VendorImpl's constructor throws when the file is missing and BOConnect turns that into
		// false; InvokeSearch must then raise exactly Exception (Assert.Throws does not accept
		// subtypes) with the BOConnect text from the string table.
		Exception e = Assert.Throws<Exception>(() => NewAdapter("no-such-file.xml").InvokeSearch(Runtime("")));
		Assert.Equal(EpiString.GetGlobalSysString("BOConnect"), e.Message);
	}

	// Search without a dialog

	[Fact]
	public void RuntimeSearchAppliesWhereClauseAndStartsWith()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		// Lowercase b still matches BOLT because DataTable.Select compares LIKE patterns without
		// regard to case unless CaseSensitive is set, and the filter is ANDed with Country = 'US'.
		Assert.Equal(DialogResult.OK, adapter.InvokeSearch(Runtime("Country = 'US'", "b")));
		Assert.Equal(new[] { "BOLT" }, Ids(adapter.VendorList));
	}

	[Fact]
	public void StartsWithDoublesQuotesAndMayMatchNothing()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		// The quote in O' has to be doubled inside the LIKE pattern, or the filter expression
		// would not parse.
		adapter.InvokeSearch(Runtime("", "O'"));
		Assert.Equal(new[] { "O'NEIL" }, Ids(adapter.VendorList));
		Assert.Equal(DialogResult.OK, adapter.InvokeSearch(Runtime("Country = 'DE'", "Z")));
		Assert.Empty(Ids(adapter.VendorList));
	}

	[Fact]
	public void NamedSearchPagesWhileModeUnawareCallKeepsOnlyWhereAndFilter()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		SearchOptions named = Runtime("");
		named.SearchName = "ByPage";
		named.PageSize = 2;
		named.AbsolutePage = 1;
		// With PageSize 2 and AbsolutePage 1 the service skips 2 * 1 = 2 sorted rows and returns
		// rows 2 and 3, BAUER and BOLT.
		adapter.InvokeSearch(named);
		Assert.Equal(new[] { "BAUER", "BOLT" }, Ids(adapter.VendorList));

		SearchOptions unaware = Runtime("Country <> 'FR'", "a");
		unaware.PageSize = 1;
		unaware.DataSetMode = DataSetMode.SingleDataSet;
		// Without a search name the call is expected to ignore PageSize 1 and put both non-French
		// vendors starting with a into VendorData, because of SingleDataSet, while VendorList
		// keeps the earlier page.
		adapter.InvokeSearch(unaware);
		Assert.Equal(new[] { "ACME", "ALPEN" }, Ids(adapter.VendorData));
		Assert.Equal(new[] { "BAUER", "BOLT" }, Ids(adapter.VendorList));
	}

	[Fact]
	public void CancelledBeforeMethodAbortsAndLeavesResults()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		adapter.InvokeSearch(Runtime("Country = 'FR'"));
		bool after = false;
		// Only InvokeSearch is cancelled; other method names let through.
		adapter.BeforeAdapterMethod += (s, e) => e.Cancel = e.MethodName == "InvokeSearch";
		adapter.AfterAdapterMethod += (s, e) => after = true;

		// The cancelled before-event yields Abort, keeps the French results from the first search
		// and skips the after-event.
		Assert.Equal(DialogResult.Abort, adapter.InvokeSearch(Runtime("")));
		Assert.Equal(new[] { "CIRRUS", "DUVAL" }, Ids(adapter.VendorList));
		Assert.False(after);
	}

	[Fact]
	public void DetailSearchNeedsNineteenClausesAndReturnsNoRows()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		bool morePages;
		// Eighteen where clauses are expected to fail with reflection's parameter-count error,
		// while nineteen give a null dataset and morePages false.
		Assert.Throws<TargetParameterCountException>(() => adapter.GetRows(Runtime(""), out morePages, new string[18]));
		Assert.Null(adapter.GetRows(Runtime(""), out morePages, new string[19]));
		Assert.False(morePages);
	}

	// Search through the dialog

	/// <summary>Runs InvokeSearch and, once the dialog shows, lets the user act on it.</summary>
	static DialogResult RunDialog(TaxValidationVendorAdapter adapter, SearchOptions opts, Action<EpiSearchForm> user)
	{
		Exception failure = null;
		// A Windows Forms timer ticks on this thread's message loop, which ShowDialog keeps
		// pumping, so the tick reaches the modal form while InvokeSearch is still blocked.
		using (Timer timer = new Timer { Interval = 100 })
		{
			timer.Tick += delegate
			{
				// Before the dialog is visible the tick just returns and tries again 100 ms later.
				EpiSearchForm form = Application.OpenForms.OfType<EpiSearchForm>().FirstOrDefault(f => f.Visible);
				if (form == null) return;
				// Stopping first keeps the user action from running on a later tick.
				timer.Stop();
				// An exception in a tick would go to the message loop instead of xUnit, so it is
				// kept and the form closed to end ShowDialog, then rethrown once InvokeSearch
				// returns.
				try { user(form); }
				catch (Exception e) { failure = e; form.Close(); }
			};
			timer.Start();
			DialogResult result = adapter.InvokeSearch(opts);
			if (failure != null) throw new Exception("in the dialog", failure);
			return result;
		}
	}

	static void AssertColumns(EpiSearchForm form)
	{
		// Columns must come in this order by DisplayIndex, with the last one, Country, filling the
		// width.
		Assert.Equal(EpiString.GetString("TaxValidationVendorSearch"), form.Text);
		Assert.Equal(new[] { "VendorID", "Name", "TaxPayerID", "Country" },
			form.Grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex).Select(c => c.Name));
		Assert.Equal(DataGridViewAutoSizeColumnMode.Fill, form.Grid.Columns["Country"].AutoSizeMode);
	}

	[Fact]
	public void DialogReturnsTheSelectedRowsOnOK()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		// The preload filter B makes the engine search before the dialog shows; the user then
		// clears the box and searches again, so all seven rows show.
		SearchOptions opts = new SearchOptions(SearchMode.UI) { PreLoadSearchFilter = "B" };
		DialogResult result = RunDialog(adapter, opts, form =>
		{
			AssertColumns(form);
			form.StartsWithBox.Text = "";
			form.SearchButton.PerformClick();
			Assert.Equal(7, form.Grid.Rows.Count);
			form.Grid.ClearSelection();
			// Rows 1 and 4 of the VendorID-sorted grid are ALPEN and CIRRUS; the IDs are sorted
			// before comparing because SelectedRows need not keep selection order.
			form.Grid.Rows[1].Selected = true;
			form.Grid.Rows[4].Selected = true;
			((Button)form.AcceptButton).PerformClick();
		});
		Assert.Equal(DialogResult.OK, result);
		Assert.Equal(new[] { "ALPEN", "CIRRUS" }, Ids(adapter.VendorList).OrderBy(id => id));
	}

	[Fact]
	public void CancelledDialogLeavesSearchDatasetsEmpty()
	{
		TaxValidationVendorAdapter adapter = NewAdapter();
		adapter.InvokeSearch(Runtime(""));
		// Two runs on one adapter check that a second dialog behaves like the first.
		for (int i = 0; i < 2; i++)
		{
			DialogResult result = RunDialog(adapter, new SearchOptions(SearchMode.UI) { PreLoadSearchFilter = "A" }, form =>
			{
				AssertColumns(form);
				// The preload filter A finds the two vendors starting with A, ACME and ALPEN.
				Assert.Equal(2, form.Grid.Rows.Count);
				((Button)form.CancelButton).PerformClick();
			});
			Assert.Equal(DialogResult.Cancel, result);
		}
		// After cancelling, both search datasets are expected to be empty while VendorList keeps
		// the seven rows of the first runtime search.
		Assert.Empty(Ids(adapter.GetCurrentSearchDataSet(SearchDataSetMode.List)));
		Assert.Empty(Ids(adapter.GetCurrentSearchDataSet(SearchDataSetMode.Dataset)));
		Assert.Equal(7, adapter.VendorList.Tables["Vendor"].Rows.Count);
	}
}
