/*
 * Sign-up form built from a login response and a user-info string. The view model reports failures
 * with an "ERRO" message carrying text, which is shown in an alert while the page is visible.
 * Three TextChanged handlers mask entries as the user types: a document number, a phone number
 * with its first two digits in parentheses, and a 2/2/rest digit pattern. Each handler strips its
 * mask characters and restores the old text when the input is not a number or is too long. It
 * reformats only when the text grew.
 */
using Norvezo.Rest.GaldaLor.Response;
using Norvezo.ViewModel;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Norvezo.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SignupView : ContentPage
    {
        public SignupView(LoginResponse loginResponse, string userInfo)
        {
            InitializeComponent();
            BindingContext = new SignupViewModel(loginResponse, userInfo);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // The view model's message text is appended under the fixed first line of the alert.
            MessagingCenter.Subscribe<SignupViewModel, string>(this, "ERRO", (sender, message) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {

                    DisplayAlert("Erro", "Não foi possível realizar seu cadastro.\n"+message, "OK");
                });
            });
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            MessagingCenter.Unsubscribe<SignupViewModel, string>(this, "ERRO");
        }

        /// <summary>
        /// Accepts up to 14 digits and picks the mask by digit count. Up to 11 digits uses the
        /// 3.3.3-2 layout, and 12 to 14 digits uses the 2.3.3/4-2 layout.
        /// </summary>
        void CpfCnpj_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == null) return;
            string value = e.NewTextValue;
            value = value.Replace(".", "").Replace("-", "").Replace("/", "");
            long ret = 0;
            // TryParse checks that only digits remain after the dots, dashes and slashes are
            // stripped. An empty value is allowed, so the field can be cleared.
            bool result = (long.TryParse(value, out ret) && value.Length <= 14) || string.IsNullOrEmpty(value);
            if (result || string.IsNullOrEmpty(e.NewTextValue) )
            {
                // Formatting only when the new text is longer lets backspace remove a mask
                // character without the mask adding it straight back.
                if (e.OldTextValue == null || e.NewTextValue.Length > e.OldTextValue.Length)
                {
                    //apply mask
                    var formatted = "";
                    //10.101.100/0001-90
                    //123.456.789-01
                    if (value.Length <= 3)
                    {
                        formatted = string.Format("{0}", value);
                    }
                    else if (value.Length <= 6)
                    {
                        // For example, "1234" becomes "123.4".
                        formatted = string.Format("{0}.{1}", value.Substring(0, 3), value.Substring(3));
                    }
                    else if (value.Length <= 9)
                    {
                        formatted = string.Format("{0}.{1}.{2}", value.Substring(0, 3), value.Substring(3, 3), value.Substring(6));
                    }
                    else if (value.Length <= 11)
                    {
                        // For example, "12345678901" becomes "123.456.789-01".
                        formatted = string.Format("{0}.{1}.{2}-{3}", value.Substring(0, 3), value.Substring(3, 3), value.Substring(6, 3), value.Substring(9));
                    }
                    else if (value.Length <= 12)
                    {
                        // For example, "101011000001" becomes "10.101.100/0001".
                        formatted = string.Format("{0}.{1}.{2}/{3}", value.Substring(0, 2), value.Substring(2, 3), value.Substring(5, 3), value.Substring(8));
                    }
                    else
                    {
                        // For example, "10101100000190" becomes "10.101.100/0001-90".
                        formatted = string.Format("{0}.{1}.{2}/{3}-{4}", value.Substring(0, 2), value.Substring(2, 3), value.Substring(5, 3), value.Substring(8, 4), value.Substring(12));
                    }
                    // Writing Text raises TextChanged again. The comparison skips the write when
                    // the old text already equals the masked form.
                    if (e.OldTextValue == null || !e.OldTextValue.Equals(formatted))
                        ((Entry)sender).Text = formatted;
                }
            }
            else
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Only parentheses are stripped, and up to 11 digits are accepted.
        /// </summary>
        void Phone_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == null) return;
            string value = e.NewTextValue;
            value = value.Replace("(", "").Replace(")", "");
            long ret = 0;
            bool result = (long.TryParse(value, out ret) && value.Length <= 11) || string.IsNullOrEmpty(value);
            if (result || string.IsNullOrEmpty(e.NewTextValue))
            {
                if (e.OldTextValue == null || e.NewTextValue.Length > e.OldTextValue.Length)
                {
                    //apply mask
                    var formatted = "";

                    if (value.Length <= 2)
                    {
                        // The closing parenthesis is added at once, so "1" becomes "(1)".
                        formatted = string.Format("({0})", value);
                    }
                    else 
                    {
                        // For example, "11987654321" becomes "(11)987654321".
                        formatted = string.Format("({0}){1}", value.Substring(0, 2),  value.Substring(2));
                    }
                    if (e.OldTextValue == null || !e.OldTextValue.Equals(formatted))
                        ((Entry)sender).Text = formatted;
                }
            }
            else
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }

        /// <summary>
        /// Accepts up to 8 digits, with slashes as the only mask character.
        /// </summary>
        void Handle_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (e.NewTextValue == null) return;
            string value = e.NewTextValue;
            value = value.Replace("/","");
            long ret = 0;
            bool result = (long.TryParse(value, out ret) && value.Length <= 8) || string.IsNullOrEmpty(value);
            if (result || string.IsNullOrEmpty(e.NewTextValue))
            {
                if (e.OldTextValue == null || e.NewTextValue.Length > e.OldTextValue.Length)
                {
                    //apply mask
                    var formatted = "";
                    // A trailing slash is added after 2 and after 4 digits so the next digit lands
                    // behind it. For example, "1" becomes "1/", "1203" becomes "12/03/" and
                    // "12032024" becomes "12/03/2024".
                    if (value.Length <= 2)
                    {
                        formatted = string.Format("{0}/", value);
                    }
                    else if (value.Length <= 4)
                    {
                        formatted = string.Format("{0}/{1}/", value.Substring(0, 2), value.Substring(2));
                    }
                    else
                        formatted = string.Format("{0}/{1}/{2}", value.Substring(0, 2), value.Substring(2, 2), value.Substring(4));
                    
                    if (e.OldTextValue == null || !e.OldTextValue.Equals(formatted))
                        ((Entry)sender).Text = formatted;
                }
            }
            else
            {
                ((Entry)sender).Text = e.OldTextValue;
            }
        }
    }
}
