// Stand-in for the host ERP client framework: the base of the business-object adapters.
using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using Ice.Lib.Searches;

namespace Ice.Lib.Adapters
{
	public interface IEpiAdapter : IDisposable { }

	public class AdapterMethodEventArgs : CancelEventArgs
	{
		public AdapterMethodEventArgs(string methodName)
		{
			MethodName = methodName;
		}
		public string MethodName { get; }
	}
}

namespace Ice.Lib.Framework
{
	public abstract class EpiBaseAdapter : Ice.Lib.Adapters.IEpiAdapter
	{
		protected object sender;
		protected EpiSearchForm oSearchForm;

		protected EpiBaseAdapter(object sender)
		{
			this.sender = sender;
			onConstruct();
		}

		/// <summary>Raised before an adapter method runs; a handler that cancels stops the method.</summary>
		public event EventHandler<Ice.Lib.Adapters.AdapterMethodEventArgs> BeforeAdapterMethod;
		public event EventHandler<Ice.Lib.Adapters.AdapterMethodEventArgs> AfterAdapterMethod;

		public Ice.Core.Session Session { get { return (Ice.Core.Session)((ILaunch)sender).Session; } }
		protected bool isConnected { get; private set; }
		protected string Like { get { return like; } }

		protected abstract string serviceNamespace { get; }
		protected abstract string primaryTable { get; }
		protected abstract string primaryColumn { get; }
		protected abstract string startsWithColumn { get; }
		protected abstract string like { get; }
		protected abstract string searchFormName { get; }
		public abstract Ice.Bpm.Context.ContextDataSet BpmContext { get; set; }
		public abstract string BusinessObjectName { get; }
		public abstract object BusinessObject { get; }

		protected abstract void OnCreateImpl();
		protected abstract void onBOConnect();
		protected abstract void onConstruct();
		protected abstract void setPrimarySearchFormName();
		protected abstract void OnDispose();
		protected abstract DataSet OnGetList(string whereClause, SearchOptions opts, out bool MorePages);
		protected abstract DataSet OnGetRows(SearchOptions opts, out bool MorePages, params string[] whereClauses);
		public abstract DataSet GetCurrentSearchDataSet(SearchDataSetMode dsMode);
		public abstract DataSet GetCurrentDataSet(DataSetMode dsMode);
		public abstract void FormatGridColumns(SearchOptions opts);
		public abstract DialogResult InvokeSearch(SearchOptions opts);

		/// <summary>Creates the service object; false when it can't be made.</summary>
		public bool BOConnect()
		{
			try
			{
				OnCreateImpl();
			}
			catch (Exception)
			{
				return false;
			}
			isConnected = true;
			onBOConnect();
			return true;
		}

		internal DataSet GetList(string whereClause, SearchOptions opts, out bool morePages)
		{
			return OnGetList(whereClause, opts, out morePages);
		}

		/// <summary>The host's entry for detail-table searches.</summary>
		public DataSet GetRows(SearchOptions opts, out bool morePages, params string[] whereClauses)
		{
			return OnGetRows(opts, out morePages, whereClauses);
		}

		protected void setDSExtendedPropsForSecurity(DataSet ds)
		{
			ds.ExtendedProperties["ServiceNamespace"] = serviceNamespace;
		}

		protected bool OnBeforeAdapterMethod(string methodName)
		{
			Ice.Lib.Adapters.AdapterMethodEventArgs args = new Ice.Lib.Adapters.AdapterMethodEventArgs(methodName);
			BeforeAdapterMethod?.Invoke(this, args);
			return !args.Cancel;
		}

		protected void OnAfterAdapterMethod(string methodName)
		{
			AfterAdapterMethod?.Invoke(this, new Ice.Lib.Adapters.AdapterMethodEventArgs(methodName));
		}

		protected void setDefaultSearchForm(SearchOptions opts)
		{
			if (oSearchForm == null)
			{
				setPrimarySearchFormName();
				oSearchForm = new EpiSearchForm { Text = searchFormName };
			}
		}

		/// <summary>Puts the results into the list search dataset in place of its rows.</summary>
		protected internal void LoadUserResults(DataSet results, SearchOptions opts)
		{
			Replace(GetCurrentSearchDataSet(SearchDataSetMode.List), results);
		}

		/// <summary>Puts the list search rows into the dataset of opts.DataSetMode in place of its rows.</summary>
		protected void ProcessSearchResults(SearchOptions opts)
		{
			Replace(GetCurrentDataSet(opts.DataSetMode), GetCurrentSearchDataSet(SearchDataSetMode.List));
		}

		static void Replace(DataSet target, DataSet rows)
		{
			target.Clear();
			target.Merge(rows);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				OnDispose();
				oSearchForm?.Dispose();
			}
		}
	}
}
