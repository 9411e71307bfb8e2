using System.Diagnostics.CodeAnalysis;
using Ice.Lib.Framework;
using Ice.Lib.Searches;
using Ice.Lib.Adapters;
using System;
using System.Collections;
using System.Data;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Erp.BO;

namespace Erp.Adapters 
{
	/// <summary>
	/// Represents a search-specific provider for <c>VendorDataSet</c>.
	/// This class has the ability to service searches for a single Table hierarchy (1 or more tables).
	/// </summary>
	public class TaxValidationVendorAdapter : EpiBaseAdapter, IEpiAdapter, ISearch
	{
		#region Private members
		//BO Reference
        Erp.Proxy.BO.VendorImpl vendorBO;

		//Data
		Erp.BO.VendorDataSet _vendorData;
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.VendorDataSet vendorData
		{
			get{
				// Each dataset is created and tagged with vendor class attributes and security
				// properties on first use only. The sender must be an ILaunch with a session or
				// this cast throws.
				if(_vendorData == null)
				{
					_vendorData = new Erp.BO.VendorDataSet();
					Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_vendorData,"Vendor","Erp.BO",(Ice.Core.Session)((ILaunch)sender).Session);
					setDSExtendedPropsForSecurity(_vendorData);
				}
				return _vendorData;
			}
			set{_vendorData = value;}
		}
		Erp.BO.VendorDataSet _vendorDataSearch;
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.VendorDataSet vendorDataSearch
		{
			get{
				if(_vendorDataSearch == null)
				{
					_vendorDataSearch = new Erp.BO.VendorDataSet();
					Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_vendorDataSearch,"Vendor","Erp.BO",(Ice.Core.Session)((ILaunch)sender).Session);
					setDSExtendedPropsForSecurity(_vendorDataSearch);
				}
				return _vendorDataSearch;
			}
			set{_vendorDataSearch = value;}
		}
		Erp.BO.VendorListDataSet _vendorList;
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.VendorListDataSet vendorList
		{
			get{
				if(_vendorList == null)
				{
					_vendorList = new Erp.BO.VendorListDataSet();
					Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_vendorList,"Vendor","Erp.BO",(Ice.Core.Session)((ILaunch)sender).Session);
					setDSExtendedPropsForSecurity(_vendorList);
				}
				return _vendorList;
			}
			set{_vendorList = value;}
		}
		Erp.BO.VendorListDataSet _vendorListSearch;
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
		private Erp.BO.VendorListDataSet vendorListSearch
		{
			get{
				if(_vendorListSearch == null)
				{
					_vendorListSearch = new Erp.BO.VendorListDataSet();
					Ice.Lib.ClassAttribute.ClassAttributeHandler.GetAttributes(_vendorListSearch,"Vendor","Erp.BO",(Ice.Core.Session)((ILaunch)sender).Session);
					setDSExtendedPropsForSecurity(_vendorListSearch);
				}
				return _vendorListSearch;
			}
			set{_vendorListSearch = value;}
		}
		#endregion Private members
		
		protected override string serviceNamespace
		{ 
			get
			{
				// Derived from the service's URI path with slashes turned into colons, so it
				// tracks the contract's path.
				return Epicor.ServiceModel.Channels.ImplBase<Erp.Contracts.VendorSvcContract>.UriPath.Replace('/',':');
			}
		}
		protected override void OnCreateImpl()
		{
			vendorBO = WCFServiceSupport.CreateImpl<Erp.Proxy.BO.VendorImpl>(Session, Erp.Proxy.BO.VendorImpl.UriPath);
		}
		/// <summary>
		/// Gets or sets the BPM context of the Business Object referenced by this class
		/// </summary>
		public override Ice.Bpm.Context.ContextDataSet BpmContext
		{
			// Before the service object exists, reads give null and writes are silently dropped.
			get { return ((vendorBO != null) ? vendorBO.BpmContext : null);}
			set { if(vendorBO != null) vendorBO.BpmContext = value; }
		}
		//---------- BORef ----
		public Erp.BO.VendorDataSet VendorData { get {return vendorData;}}
		public Erp.BO.VendorListDataSet VendorList { get {return vendorList;}}
		/// <summary>
		/// Returns the Business Object name referenced by this class
		/// </summary>
		public override string BusinessObjectName{ get {return"Erp.BO.Vendor";}}
		/// <summary>
		/// Returns the Business Object referenced by this class
		/// </summary>
		public override object BusinessObject { get {return vendorBO;}}
		/// <summary>
		/// Returns the current dataset
		/// </summary>  
		/// <param name="dsMode">SearchDataSetMode</param>
		/// <returns>Current DataSet</returns>
		public override System.Data.DataSet GetCurrentSearchDataSet(SearchDataSetMode dsMode)
		{
            // The search datasets are separate from the ones behind VendorData and VendorList, so
            // a search does not overwrite loaded data.
            switch (dsMode)
            {
                case SearchDataSetMode.List:
					return vendorListSearch;
                case SearchDataSetMode.Dataset:
					return vendorDataSearch;
                default:
                    // Unknown modes get a new empty DataSet each call, not null, so callers need
                    // no null check.
                    return new System.Data.DataSet();
            }
		}
		public override System.Data.DataSet GetCurrentDataSet(DataSetMode dsMode)
		{
            switch (dsMode)
            {
                case DataSetMode.ListDataSet:
					return vendorList;
                case DataSetMode.SingleDataSet:
					return vendorData;
                default:
                    return new System.Data.DataSet();
            }
		}
		/// <summary>
		/// Initializes a new instance of the BO Adapter.
		/// </summary>
		public TaxValidationVendorAdapter(object Sender) : base(Sender) { }
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Cached datasets are released only when a service object was created; an adapter
				// that never connected keeps them until collected.
				if(vendorBO != null)
				{
					vendorBO.Dispose();
					_vendorData = null;
					_vendorDataSearch = null;
					_vendorList = null;
					_vendorListSearch = null;
					vendorBO = null;
				}
			}
			// Runs whether or not disposing so base cleanup always happens.
			base.Dispose(disposing);
		}
		
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        protected override string primaryTable
        {
            get { return "Vendor"; }
        }

        protected override string primaryColumn
        {
            // VendorNum is the key column, while VendorID is what the user types for starts-with
            // and like matching.
            get { return "VendorNum"; }
        }

        protected override string startsWithColumn
        {
            get { return "VendorID"; }
        }

        protected override string like
        {
            get { return "Vendor.VendorID"; }
        }

        protected override string searchFormName
        {
            // The title is looked up as a localized string, so translations change it without code
            // changes.
            get { return EpiString.GetString("TaxValidationVendorSearch"); }
        }

        /// <summary>
        /// Disposes connection to the proper MethodSource
        /// </summary>
        protected override void OnDispose()
        {

        }

        /// <summary>
        /// Gets a list of records based on the where clause passed in
        /// </summary>
        /// <param name="whereClause"></param>
        /// <param name="opts"></param>
        /// <param name="MorePages"></param>
        /// <returns></returns>
        protected override DataSet OnGetList(string whereClause, SearchOptions opts, out bool MorePages)
        {
            // Pages come from the page size and absolute page in the options, so the engine drives
            // paging one page per call.
            return vendorBO.GetList(whereClause, opts.PageSize, opts.AbsolutePage,  out MorePages);
        }

        /// <summary>
        /// This is search specific overload for searches calls that require where clauses and not looking for list records.
        /// Typically this is used for Detail table Searches where looking forspecific records.
        /// </summary>
        /// <param name="opts">SearchOptions for receiving custom search options.</param>
        /// <param name="MorePages">Boolean output value specifying if results span multiple "pages".</param>        
        /// <param name="whereClauses">Support for 1 or more where clauses.</param>
        /// <returns>DataSet for data results.</returns>
        protected override DataSet OnGetRows( SearchOptions opts, out bool MorePages, params string[] whereClauses )
        {
            // Callers must pass exactly 19 where clauses; any other count throws before MorePages
            // is set. Even a correct call returns no rows, so detail searches through this adapter
            // yield null.
            if(whereClauses.Length != 19) throw new System.Reflection.TargetParameterCountException();
            MorePages = false;
            return null;
            
        }
        
        /// <summary>
        /// Searches are basically BOs that can return either a List of records, a single table of records, or multi-tables 
        /// of records depending on their use.  Therefore forms must be explicit on the possible 
        /// columns to send back to the form.  Otherwise UI will try to auto format column widths on the returned dataset.  
        /// </summary>
        /// <param name="opts"></param>
         public override void FormatGridColumns(SearchOptions opts)
        {
            EpiSearchColumn vendorId;
            EpiSearchColumn name;
            EpiSearchColumn taxPayerId;
            EpiSearchColumn country;

            // Columns are cleared first so repeated searches on the same form do not add duplicate
            // columns.
            oSearchForm.ClearEpiSearchColumns();

            //Form Text
            oSearchForm.Text = EpiString.GetString("TaxValidationVendorSearch");
            
            ArrayList arr = new ArrayList();            

            //Grid columns

			//Column VendorID
            vendorId   = new EpiSearchColumn("VendorID", 100, 0);
            //Column Name
            name   = new EpiSearchColumn("Name", 200, 1);
            //Column TaxPayerID
			taxPayerId   = new EpiSearchColumn("TaxPayerID", 150, 2);
            //Column Country
            country   = new EpiSearchColumn("Country" , 150, 3);
            // List order must match the display indexes 0 to 3 given to each column.
            arr.AddRange(new object[] { vendorId,name,taxPayerId,country});


            int i;
            for (i = 0; i < arr.Count; i++)
            {
              // The last column is flagged with true, so that flag is set on exactly one column
              // and must move if columns are added.
              if (i == arr.Count - 1)
              {
               oSearchForm.SetEpiSearchColumn((EpiSearchColumn)arr[i], true);
              }
              else
              {
               oSearchForm.SetEpiSearchColumn((EpiSearchColumn)arr[i]);
              }
            }
        }

        /// <summary>
        /// Main public function that is used to Invoke a new search instance.  If a callback   
        /// instance is passed in, this will be stored and processed once the search completes.  
        /// 
        /// This routine can be run in 2 modes:
        /// 
        /// 1) Regular mode where a section at the top contains "Contains" filters and the bottom half has the resulting grid. 
        /// 2) Autofilter mode where automatic filters boxes appear below each of the column names and the entire gird is used for display.  
        /// 
        /// <param name="opts">SearchOptions for receiving search options object on call.</param>
        /// <returns>Returns Okay or Cancel (dialog results) based on how the user closes the form.</returns>
        /// </summary>
        public override DialogResult InvokeSearch(SearchOptions opts)
        {
            DialogResult DrResult = DialogResult.OK;

            // The service connection is made lazily here; failing to connect throws rather than
            // opening an empty search form.
            if (!isConnected && !BOConnect())
                {
                throw new System.Exception(EpiString.GetGlobalSysString("BOConnect"));
                }  

            if (OnBeforeAdapterMethod("InvokeSearch"))
            {



			    //Do we have a value for WhoCalledSearch
                if (opts.WhoCalledSearch.Length <= 0)
                {
					// GetCallingAssembly names whichever assembly called InvokeSearch, so the
					// value depends on the direct caller. It is filled only when the caller left
					// it empty.
					opts.WhoCalledSearch = Assembly.GetCallingAssembly().GetName().Name;
                }


				//Do we have Sender info that we where we call search from?
				if(sender != null)
				{
					opts.Sender = sender;
				}
				

                ///
                /// Fallback logic for handling call sites that aren't aware of searchmodes.
                if (opts.SearchMode == SearchMode.Runtime && opts.SearchName.Length < 1)
                {                    
                    string currentFilter = opts.PreLoadSearchFilter;

                    // Call sites unaware of search modes get a fresh runtime search built from
                    // their named search's where clauses, so every other option they set is
                    // dropped. Only the preload filter is saved and restored across the swap.
                    opts = SearchOptions.CreateRuntimeSearch(opts.NamedSearch.WhereClauses,opts.DataSetMode );
                    opts.PreLoadSearchFilter = currentFilter;
                }
                
				//Set search key field data
                if ( opts.StartsWithColumn.Length < 1 )
                {
						opts.StartsWithColumn = startsWithColumn;
                }

				//Set the Primary table key info
                if ( opts.PrimaryTableName.Length < 1 )
                {
						opts.PrimaryTableName = primaryTable;
                }

				//Set up a Like filter 
                if ((opts.Like != null) && opts.Like.Length <= 0)
                {
					opts.Like = this.Like;
                }


                
				// The search result is shaped as a vendor list, so the engine fills list-form rows
				// whatever the caller asked for.
				opts.DSDefined = new Erp.BO.VendorListDataSet();

                //Create the search engine
                EpiSearchEngine oSearchEngine = new EpiSearchEngine(this);   

                //Perform the search operation in different modes
                if (opts.SearchMode == SearchMode.UI)
                {
                    // The form must be set before FormatGridColumns, which writes to oSearchForm.
                    setDefaultSearchForm(opts);

                    //Resulting DataSet
                    if (oSearchForm != null)
                    {
                       //Format grid after the search form has been set but before the grid is loaded
                       FormatGridColumns(opts);
                       // Both search datasets are emptied before the dialog opens so rows from an
                       // earlier search are not returned with this one. The single-record data and
                       // list datasets are not touched.
                       vendorDataSearch.Clear();
                       vendorListSearch.Clear();
                       DrResult = oSearchEngine.ShowDialog(oSearchForm, opts);
                       if (DrResult == DialogResult.OK)
                       {
                       	   // Results go back to the caller only when the user confirms; cancelling
                       	   // leaves the cleared search datasets empty.
                       	   ProcessSearchResults(opts);
                       }
                    }
                    else
                    {
                        // With no search form the user gets a message and DrResult stays OK, so
                        // callers cannot tell this apart from success by the result alone.
                        Ice.Lib.EpiMessageBox.ShowLocale("NoSearch");
                    }

                }
                else
                {
					//Clear off other processing flags.
					EpiSearchEngine.ApplyAutoSearchFilter(opts);					
					// Non-UI searches run with no dialog and always process results, so DrResult
					// stays OK.
					LoadUserResults(oSearchEngine.SearchIt(opts), opts);
                   	ProcessSearchResults(opts);
                }
                
                // The after-method event fires only when the before-method handler allowed the
                // search.
                OnAfterAdapterMethod("InvokeSearch");
            }
            else
            {
                // Abort tells the caller that a before-method handler stopped the search, as
                // distinct from the user cancelling.
                DrResult = DialogResult.Abort;
            }
            
            return DrResult;
        }

		protected override void onBOConnect()
		{
		}

		protected override void setPrimarySearchFormName()
		{
		}

		protected override void onConstruct()
        {
		}


	}
}
