namespace BraneLio.Forms.MenuMvvm {
    /// <summary>
    ///     A page that displays content.
    /// </summary>
    /// <remarks>
    /// <para>The Xamarin.Forms.ContentPage class represents a top-level page whose Content can be set to a layout class such as Xamarin.Forms.Grid, a Xamarin.Forms.View such as Xamarin.Forms.Button, or an instance of a custom class.</para>
    /// <para>Pages and specialized Page subclasses are visible elements that take up the entire host application container, or that can appear in a navigation control. For more information see Pages are Views.</para>
    /// </remarks>
    public partial class MenuView : global::Xamarin.Forms.ContentPage {

		/// <summary>
		/// Loads the XAML at run time, then looks up each named element and assigns it to a field,
		/// so these fields are null until this method has run.
		/// </summary>
		private void __InitComponentRuntime () {
			// LoadFromXaml must come first: it builds the element tree and name scope that
			// FindByName searches below.
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(global::BraneLio.Forms.MenuMvvm.MenuView));

#line 15 "MenuMvvm\\MenuView.xaml"
            // FindByName returns null when no element has this name or it is not a ContentView.
            this.Login = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "Login");

#line 85 "MenuMvvm\\MenuView.xaml"
            this.PannelloProvvisorio = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "PannelloProvvisorio");

#line 259 "MenuMvvm\\MenuView.xaml"
            this.PopUpWaitProgress = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::Xamarin.Forms.ContentView>(this, "PopUpWaitProgress");

#line default
        }

        private global::Xamarin.Forms.DataTemplate CreateGroupFunctionTemplate () {
            // The factory runs once per created item, so each group entry gets its own
            // GroupFunctionView rather than sharing one instance.
            return new global::Xamarin.Forms.DataTemplate(() => new GroupFunctionView());
        }
    }
}
