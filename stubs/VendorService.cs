// Replacement for the application server's vendor service: it reads the vendor table (DataSet XML)
// from the file that the session's application-server setting names, then filters and pages it.
using System.Data;
using Epicor.ServiceModel.Channels;

namespace Erp.BO
{
	public class VendorDataSet : DataSet
	{
		public VendorDataSet() : base("VendorDataSet")
		{
			VendorListDataSet.AddVendorTable(this);
		}
	}

	public class VendorListDataSet : DataSet
	{
		public VendorListDataSet() : base("VendorListDataSet")
		{
			AddVendorTable(this);
		}

		internal static void AddVendorTable(DataSet ds)
		{
			DataTable vendor = ds.Tables.Add("Vendor");
			vendor.PrimaryKey = new[] { vendor.Columns.Add("VendorNum", typeof(int)) };
			foreach (string column in new[] { "VendorID", "Name", "TaxPayerID", "Country" })
			{
				vendor.Columns.Add(column);
			}
		}
	}
}

namespace Erp.Contracts
{
	public interface VendorSvcContract
	{
		Erp.BO.VendorListDataSet GetList(string whereClause, int pageSize, int absolutePage, out bool morePages);
	}
}

namespace Erp.Proxy.BO
{
	public class VendorImpl : ImplBase<Erp.Contracts.VendorSvcContract>, Erp.Contracts.VendorSvcContract
	{
		readonly Erp.BO.VendorDataSet vendors = new Erp.BO.VendorDataSet();

		/// <summary>Reads the vendor file; a missing file throws, which fails the connection.</summary>
		public VendorImpl(Ice.Core.Session session, string uriPath)
		{
			vendors.ReadXml(session.AppServer, XmlReadMode.IgnoreSchema);
		}

		/// <summary>
		/// Vendors matching the where clause (DataTable.Select syntax, empty for all), ordered by VendorID.
		/// A page size of 0 returns every row; else page absolutePage, the first being 0.
		/// </summary>
		public Erp.BO.VendorListDataSet GetList(string whereClause, int pageSize, int absolutePage, out bool morePages)
		{
			DataRow[] rows = vendors.Tables["Vendor"].Select(whereClause, "VendorID");
			int first = pageSize > 0 ? pageSize * absolutePage : 0;
			int last = pageSize > 0 ? System.Math.Min(first + pageSize, rows.Length) : rows.Length;
			Erp.BO.VendorListDataSet list = new Erp.BO.VendorListDataSet();
			for (int i = first; i < last; i++)
			{
				list.Tables["Vendor"].ImportRow(rows[i]);
			}
			morePages = last < rows.Length;
			return list;
		}
	}
}
