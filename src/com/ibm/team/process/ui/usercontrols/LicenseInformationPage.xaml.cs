using System;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

using com.ibm.team.process.ui.resources;
using com.ibm.team.repository;
using com.ibm.team.repository.common;
using com.ibm.team.RTC.NET.diagnostic;
using System.Diagnostics;
using com.ibm.team.process.ui.itemssources;
using com.ibm.team.foundation.ui;

namespace com.ibm.team.process.ui.usercontrols
{
    /// <summary>
    /// Page to be put into server information dialog.
    /// </summary>
    public partial class LicenseInformationPage : UserControl
    {
        /// <summary>
        /// 'Detail item' collection to be used in list box
        /// </summary>
        public WorkerThreadObservableCollection<ListBox_CALDetailItem> CALDetailItems = new WorkerThreadObservableCollection<ListBox_CALDetailItem>();

        //variable to store urls
        string moreInfoLink;
        /// <summary>
        /// Holds the URL of the last successfully created buy link. It is overwritten each time a
        /// licence is selected.
        /// </summary>
        string buyCALLink;

        /// <summary>
        /// Contructor. Initialize control
        /// </summary>
        public LicenseInformationPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Changes CAL details in details list when selected index changes to another item within list box of all CALs
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ListBox_CALs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //get selled item and set details with it
            ListBox_CALDetailItem item = _ListBox_CALs.SelectedItem as ListBox_CALDetailItem;
            if (item != null)
            {
                SetDetails(item);
            }
        }

        /// <summary>
        /// Fills in the details of licensing 
        /// </summary>
        /// <param name="licenses"></param>
        public void FillInLicenseDetails(ContributorLicenseTypeDTO[] licenses)
        {
            // fill 'detail item' in list where each user is, fill in CAL info, first resolving user and then setting these item into list
            ContributorLicenseTypeDTO[] contributorLicenses = licenses;
            // Items are appended, not replaced, so calling this twice shows the licences twice. A
            // null or empty array leaves the list empty but still shows it.
            if (contributorLicenses != null && contributorLicenses.Length > 0)
            {
                foreach (ContributorLicenseTypeDTO contributorLicenseType in contributorLicenses)
                {
                    ListBox_CALDetailItem newItem = new ListBox_CALDetailItem(contributorLicenseType);
                    CALDetailItems.Add(newItem);
                }
            }

            //Show list and data, make other information invisible
            this._ListBox_CALs.Visibility = Visibility.Visible;
            // Hides the progress area, which shares row 1 with the list.
            this._Progress_Border.Visibility = Visibility.Hidden;
            this._Text_Block_Block_Progress.Visibility = Visibility.Hidden;
   
            _ListBox_CALs.ItemsSource = CALDetailItems;

            // If a selection already exists when the list is filled, its details are shown at
            // once. Otherwise SetDetails waits for SelectionChanged.
            ListBox_CALDetailItem item = _ListBox_CALs.SelectedItem as ListBox_CALDetailItem;
            if (item != null)
            {
                SetDetails(item);
            }
        }

        /// <summary>
        /// Sets all the values in the details section of the pane with the selled item
        /// </summary>
        /// <param name="item"></param>
        private void SetDetails(ListBox_CALDetailItem item)
        {
            //get license type from item
            ContributorLicenseTypeDTO detailLicenseType = item.Handle;

            if (detailLicenseType != null)
            {
                //Set product name
                _Text_Block_Product.Text = detailLicenseType.ProductName;

                //Set description
                _Text_Box_Description.Text = detailLicenseType.Description;

                //Set edition or if trial mark as such
                if (detailLicenseType.Trial)
                {
                    _Text_Block_Edition.Text = ProcessUIResources.Trial_Edition_CAL;
                }
                else
                {
                    _Text_Block_Edition.Text = detailLicenseType.VariantName;
                }

                //Set status
                if (detailLicenseType.DisabledReason != null)
                {
                    // A non-null DisabledReason marks the licence as deactivated and is placed
                    // into the resource format string.
                    _Text_Block_Status.Text = string.Format(ProcessUIResources.Deactivated_CAL, detailLicenseType.DisabledReason);
                }
                else
                {
                    _Text_Block_Status.Text = ProcessUIResources.Activated_CAL;
                }

                CreateLinks(item);
            }            
        }

        /// <summary>
        /// Create more info hub link and more buys CALs link
        /// </summary>
        /// <param name="item"></param>
        private void CreateLinks(ListBox_CALDetailItem item)
        {
            // Any failure here, such as a null or malformed InfoURL or BuyURL that makes the Uri
            // constructor throw, is only traced. Links already present stay in place, because the
            // old inlines are cleared only after each new Uri is built.
            try
            {
                // get license information
                ContributorLicenseTypeDTO licenseType = item.Handle;

                //create the more info link with name of product
                string moreInformationText = string.Format(ProcessUIResources.More_Info_CAL, licenseType.ProductName);

                //get url in uri and save in other field
                Run run = new Run(moreInformationText);
                Hyperlink hyperlink = new Hyperlink(run);
                hyperlink.NavigateUri = new Uri(licenseType.InfoURL);
                // The URL is kept in a field because the Click handler opens it through
                // Process.Start rather than NavigateUri. A Hyperlink outside a navigation host
                // does not navigate by itself.
                moreInfoLink = licenseType.InfoURL;
                hyperlink.Name = "UrlForMoreInfoLink";
                hyperlink.Click += new RoutedEventHandler(NavigateToMoreInfo);

                //clear present links
                this._Text_Block_Info.Inlines.Clear();
                this._Text_Block_Info.Inlines.Add(hyperlink);

                //create the buy link
                string buyCALText = string.Format(ProcessUIResources.Buy_CAL, item.Name);

                //get url in uri and save into other field
                Run runBuyCAL = new Run(buyCALText);
                Hyperlink hyperlinkBuy = new Hyperlink(runBuyCAL);
                hyperlinkBuy.Name = "UrlForBuyLink";
 
                buyCALLink = licenseType.BuyURL;
                hyperlinkBuy.NavigateUri = new Uri(buyCALLink);
                hyperlinkBuy.Click += new RoutedEventHandler(NavigateToBuy);

                //clear present links
                this._Text_Block_Buy.Inlines.Clear();
                this._Text_Block_Buy.Inlines.Add(hyperlinkBuy);

            }
            catch (Exception e) { RTCTrace.Msg(TraceLevel.Warning, "Error creating more infor and buy links " + e); }
        }

        /// <summary>
        /// Event handler for clicking "Moe CAL info" link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavigateToMoreInfo (object sender, RoutedEventArgs e)
        { 
            System.Diagnostics.Process.Start(moreInfoLink);

        }

        /// <summary>
        /// Event handler for clicking "Buy more CALs" link.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NavigateToBuy(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(buyCALLink);
        }
    }
}
