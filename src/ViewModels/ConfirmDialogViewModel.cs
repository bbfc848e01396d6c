/*
 * Holds one pending confirmation at a time. Show stores the message and the callback and opens the
 * dialog. Confirm hides the dialog and then runs the callback, while cancel only hides it.
 */
using System.Windows.Input;

namespace VSCodeSuperLauncher.ViewModels;

public class ConfirmDialogViewModel : ViewModelBase
{
    private bool _isVisible;
    private string _message = string.Empty;
    private Action? _onConfirm;

    public bool IsVisible
    {
        get => _isVisible;
        set => SetProperty(ref _isVisible, value);
    }

    public string Message
    {
        get => _message;
        set => SetProperty(ref _message, value);
    }

    public ICommand ConfirmCommand { get; }
    public ICommand CancelCommand { get; }

    public ConfirmDialogViewModel()
    {
        ConfirmCommand = new RelayCommand(_ =>
        {
            // Hiding before the callback runs means a callback that calls Show again for a
            // follow-up question leaves the new dialog open.
            IsVisible = false;
            _onConfirm?.Invoke();
        });

        CancelCommand = new RelayCommand(_ => IsVisible = false);
    }

    public void Show(string message, Action onConfirm)
    {
        Message = message;
        _onConfirm = onConfirm;
        IsVisible = true;
    }
}
