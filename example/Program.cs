// The host's part: makes the session, the sender and the adapter, runs one search and prints VendorList.
// Example.exe DATAFILE [WHERE [STARTSWITH]]   a runtime search, no dialog
// Example.exe DATAFILE --ui [STARTSWITH]      through the search dialog
using System;
using System.Collections.Generic;
using System.Data;
using Erp.Adapters;
using Ice.Lib.Framework;
using Ice.Lib.Searches;

static class Program
{
	[STAThread]
	static int Main(string[] args)
	{
		if (args.Length < 1)
		{
			Console.Error.WriteLine("usage: Example.exe DATAFILE [WHERE [STARTSWITH]] | DATAFILE --ui [STARTSWITH]");
			return 2;
		}
		bool ui = args.Length > 1 && args[1] == "--ui";
		SearchOptions opts = ui
			? new SearchOptions(SearchMode.UI)
			: SearchOptions.CreateRuntimeSearch(new Dictionary<string, string> { { "Vendor", args.Length > 1 ? args[1] : "" } }, DataSetMode.ListDataSet);
		opts.PreLoadSearchFilter = args.Length > 2 ? args[2] : "";
		try
		{
			SessionSender sender = new SessionSender(new Ice.Core.Session(Environment.UserName, args[0]));
			using (TaxValidationVendorAdapter adapter = new TaxValidationVendorAdapter(sender))
			{
				Console.WriteLine(adapter.InvokeSearch(opts));
				foreach (DataRow row in adapter.VendorList.Tables["Vendor"].Rows)
				{
					Console.WriteLine(string.Join("\t", row["VendorID"], row["Name"], row["TaxPayerID"], row["Country"]));
				}
			}
			return 0;
		}
		catch (Exception e)
		{
			Console.Error.WriteLine(e.Message);
			return 1;
		}
	}
}
