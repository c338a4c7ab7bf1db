/*
 * Content page built from compiled XAML, loaded in its constructor, that also carries a settable
 * Active Directory platform-parameters value.
 */
using Microsoft.IdentityModel.Clients.ActiveDirectory;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace NorraNex.Views {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TermsPoliciesPage : ContentPage {

		public IPlatformParameters platformParameters { get; set; }

		public TermsPoliciesPage() {

			try{
				InitializeComponent();
			} catch(Exception e) {
				// A bare throw rethrows the caught exception with its original stack trace.
				throw;
			}
			
		}

		protected override void OnAppearing() {

		}

		
	}
}
