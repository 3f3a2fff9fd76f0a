/*
 * Submits a RadDomainDataSource's pending changes and calls the given callback once, when the
 * SubmittedChanges event for that submit arrives.
 */
using System;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.DomainServices;

namespace SilverlightApplication1
{
    public static class RadDomainDataSourceExtensions
    {
        public static void SubmitChangesWithCallback(this RadDomainDataSource rdds, Action<RadDomainDataSource, DomainServiceSubmittedChangesEventArgs> submittedChangesCallback)
        {
            // Declared as null first so the lambda can refer to itself and unsubscribe before
            // invoking the callback, leaving no handler behind for later submits.
            EventHandler<DomainServiceSubmittedChangesEventArgs> submittedChangesEventHandler = null;
            submittedChangesEventHandler = (sender, args) =>
            {
                rdds.SubmittedChanges -= submittedChangesEventHandler;
                submittedChangesCallback(sender as RadDomainDataSource, args);
            };

            rdds.SubmittedChanges += submittedChangesEventHandler;
            rdds.SubmitChanges();
        }
    }
}
