/*
 * A WPF user control and its view model that yield a user for registration. SelectedUser returns
 * the view model's chosen User. When none is chosen, it fills the system user from the text boxes,
 * using fallback text per field, and writes the Users registration table before returning it.
 * IsValid gates the form on non-empty boxes and a valid email.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using static WelriRa.RegistrationTableEntries;
using Coms;
using WPFTools.Classes;
using System.Runtime.CompilerServices;

namespace WelriRa.UI.WPF
{
    /// <summary>
    /// Interaction logic for UserSelector.xaml
    /// </summary>
    public partial class UserSelector : UserControl
    {
        UserViewModel UVMDataContext => DataContext as UserViewModel;

        public User SelectedUser
        {
            get
            {
                // Returns null in the designer, so the view model, which may not be set there, is
                // never read.
                if (DesignerProperties.GetIsInDesignMode(this)) { return null; }
                if (UVMDataContext.User == null)
                {
                    // Every read with no user chosen rewrites these four fields and the Users
                    // table, so reading this property has side effects.
                    User SUser = SystemLib.Instance.SystemUser;
                    SUser.UserName = tbxUser.GetTextBoxText("NONE GIVEN");
                    SUser.UserEmail = tbxEmail.GetTextBoxText("contact@mail.example");
                    SUser.UserPhone = tbxPhone.GetTextBoxText("NONE GIVEN");
                    SUser.UserCompany = tbxUserCompany.GetTextBoxText("NONE GIVEN");

                    RegistrationTables.Instance.WriteTable(RegistrationTables.Instance.Users);
                    return SUser;
                }
                else
                {
                    return UVMDataContext.User;
                }
            }
        }

        public UserSelector()
        {
            InitializeComponent();
            Loaded += (S, E) =>
            {
                // Focusing any text box selects its text, so a box that is re-entered keeps what was typed.
                this.GetChildren<TextBox>().ToList().ForEach(tbx => tbx.GotFocus += (S2, E2) => tbx.SelectAll());
            };
        }

        public void Reset()
        {
            cbxUsers.SelectedIndex = -1;
        }

        /// <summary>
        /// Checks every descendant text box, not just the four named ones.
        /// </summary>
        public bool IsValid => !this.GetChildren<TextBox>().Any(tbx => String.IsNullOrEmpty(tbx.Text)) && Tools.Methods.IsValidEmail(tbxEmail.Text);
    }

    public class UserViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Each read builds a new collection holding only the system user, so items added to it are
        /// not kept.
        /// </summary>
        public ObservableCollection<User> Users => new ObservableCollection<User>(new[] { SystemLib.Instance.SystemUser });

        private User _User;

        public User User
        {
            get => _User;
            set
            {
                _User = value;
                // Notifies on every set, even when the value is unchanged.
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(User)));
            }
        }
    }
}
