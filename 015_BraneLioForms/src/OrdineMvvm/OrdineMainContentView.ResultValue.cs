/*
 * Adds no members to the content view class and defines a plain holder pairing an untyped value
 * with a field name and message text.
 */
using Login.BraneLio.BLL;
using Login.BraneLio.Entity;
using Login.BraneLio.Share;
using System;
using Xamarin.Forms;
using Xamarin.Essentials;
using Login.BraneLio.Lucene.Utility;
using Xamarin.Forms.Xaml;

namespace BraneLio.Forms.OrdineMvvm
{
    public partial class OrdineMainContentView : ContentView
    {
    }

    public class ResultValueMessage
    {
        /// <summary>
        /// Typed as object, so readers must cast it back themselves.
        /// </summary>
        public object Value { get; set; }
        public String Field { get; set; }
        public string Message { get; set; }
    }
}
