using System.Windows.Input;
using Xamarin.Forms;

namespace Norvezo.Controls
{
    /// <summary>
    /// Image that runs a bound command when tapped, so any image can act as a button without a
    /// separate control.
    /// </summary>
    public class ImageButton : Image
    {
        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create<ImageButton, object>(i => i.CommandParameter, null);

        public static BindableProperty CommandProperty = BindableProperty.Create<ImageButton, ICommand>(bp => bp.Command, null);

        public ImageButton()
        {
            var gestureRecognizer = new TapGestureRecognizer();
            gestureRecognizer.Tapped += (sender, e) => {
                if (Command != null && Command.CanExecute(CommandParameter ?? this))
                {
                    // With no CommandParameter set, the control itself is passed, so the handler
                    // can tell which image was tapped; CanExecute is asked with the same parameter.
                    Command.Execute(CommandParameter ?? this);
                }
            };
            GestureRecognizers.Add(gestureRecognizer);
        }
    }
}
