using System;
using Xamarin.Forms;

namespace BraneLio.Forms
{
    /// <summary>
    /// Content view stack.
    /// Inserted in the folder Controls you manages and views your pages
    /// </summary>
    public class ContentViewStack : ContentViewStackControl
    {
        /// <summary>
        /// DonePop and DonePush are static events, so each instance checks the sender and marks
        /// itself as the current stack only when it is the stack that pushed or popped.
        /// </summary>
        public ContentViewStack()
        {
            /*
             * We are interested in the event DonePop and DonePush to allow access to the content viewstack from the baselayout 
             */
            var weakSelf = new WeakReference<ContentViewStack>(this);
            ContentViewStackControl.DonePop += (object sender, EventArgs e) =>
            {
                ContentViewStack self;
                if (!weakSelf.TryGetTarget(out self) || sender != self)
                {
                    return;
                }
                MasterContent.GetMasterContent.CurrentContentViewStack = self;
            };
            ContentViewStackControl.DonePush += (object sender, EventArgs e) =>
            {
                ContentViewStack self;
                if (!weakSelf.TryGetTarget(out self) || sender != self)
                {
                    return;
                }
                MasterContent.GetMasterContent.CurrentContentViewStack = self;
                // Tells a BaseLayout page which stack holds it once it has been pushed.
                if (self.Content is BaseLayout)
                {
                    (self.Content as BaseLayout).HaveContentViewStack(self);
                }
            };
        }
    }
}
