/*
 * Drives one modal overlay at a time for a bound view. Each show method sets visibility flags,
 * fills the title, message and label properties, and installs fresh ICommand instances that the
 * view invokes on background tap, positive, negative or menu selection. Every show method first
 * asks CheckOverlayVisible and returns quietly if an overlay is already up, so a second request is
 * dropped, not queued. Command handlers call OverlayDismiss before running the caller's callback;
 * OverlayDismiss resets all flags and clears the commands and menu items. Setters raise
 * PropertyChanged on every assignment, even when the value is unchanged.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Normevia.Models;
using Normevia.Resources;

namespace Normevia.ViewModels
{
    public partial class BaseOverlaysViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Starts true, but OverlayDismiss sets it false. ShowOverlayDialog restores it from its
        /// argument, and the book list panels set it true. The context menu, loading and text input
        /// dialogs leave it as it is.
        /// </summary>
        private bool _isOverlayDismissOnTap = true;
        private ObservableCollection<OverlayContextMenuItem> _overlayContextMenuItems = new ObservableCollection<OverlayContextMenuItem>();

        public BaseOverlaysViewModel()
        {
            // The command parameter is cast to BaseActionToolbarState, so the view must pass that
            // type; any other parameter makes the cast throw.
            ToolbarPrimaryActionCommand = new Command<object>( (x) => { OnToolbarPrimaryAction((BaseActionToolbarState)x); } );
        }
    }

    public partial class BaseOverlaysViewModel
    {
        private BaseActionToolbarState _toolbarActionState;
        private ICommand _toolbarPrimaryActionCommand = null;

        private bool _isOverlayVisible = false;
        private bool _isOverlayDialogVisible = false;
        private bool _isOverlayDialogHasNegative = false;
        private bool _isOverlayContextMenuVisible = false;
        private bool _isOverlayLoadingDialogVisible = false;
        private bool _isOverlayTextInputDialogVisible = false;
        private string _overlayDialogTitle;
        private string _overlayDialogMessage;
        private string _overlayDialogPositiveActionLabel;
        private string _overlayDialogNegativeActionLabel;
        private string _overlayLoadingDialogMessage;
        private string _overlayTextInputDialogValue;
        private int _overlayTextInputDialogMaxLength;

        private bool _isBookListFilterVisible;
        private bool _isBookDetailsVisible;

        private ICommand _overlayDialogTapCommand = null;
        private ICommand _overlayDialogTapPositiveCommand = null;
        private ICommand _overlayDialogTapNegativeCommand = null;

        private ICommand _overlayContextMenuItemselectedCommand = null;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsOverlayVisible { get => _isOverlayVisible; protected set { _isOverlayVisible = value; SetPropertyChanged(); } }
        public bool IsOverlayDialogVisible { get => _isOverlayDialogVisible; protected set { _isOverlayDialogVisible = value; SetPropertyChanged(); } }
        public bool IsOverlayDismissOnTap { get => _isOverlayDismissOnTap; protected set { _isOverlayDismissOnTap = value; SetPropertyChanged(); } }

        public bool IsOverlayDialogHasNegative { get => _isOverlayDialogHasNegative; protected set { _isOverlayDialogHasNegative = value; SetPropertyChanged(); } }

        public bool IsOverlayContextMenuVisible { get => _isOverlayContextMenuVisible; protected set { _isOverlayContextMenuVisible = value; SetPropertyChanged(); } }
        public bool IsOverlayLoadingDialogVisible { get => _isOverlayLoadingDialogVisible; protected set { _isOverlayLoadingDialogVisible = value; SetPropertyChanged(); } }
        public bool IsOverlayTextInputDialogVisible { get => _isOverlayTextInputDialogVisible; protected set { _isOverlayTextInputDialogVisible = value; SetPropertyChanged(); } }

        public string OverlayDialogTitle { get => _overlayDialogTitle; protected set { _overlayDialogTitle = value; SetPropertyChanged(); } }
        public string OverlayDialogMessage { get => _overlayDialogMessage; protected set { _overlayDialogMessage = value; SetPropertyChanged(); } }
        public string OverlayDialogPositiveActionLabel { get => _overlayDialogPositiveActionLabel; protected set { _overlayDialogPositiveActionLabel = value; SetPropertyChanged(); } }
        public string OverlayDialogNegativeActionLabel { get => _overlayDialogNegativeActionLabel; protected set { _overlayDialogNegativeActionLabel = value; SetPropertyChanged(); } }
        public string OverlayLoadingDialogMessage { get => _overlayLoadingDialogMessage; protected set { _overlayLoadingDialogMessage = value; SetPropertyChanged(); } }
        /// <summary>
        /// Unlike the other dialog texts, this has a public setter, so the entered text can be
        /// written from outside. The positive command of ShowTextInputDialog reads it.
        /// </summary>
        public string OverlayTextInputDialogValue { get => _overlayTextInputDialogValue; set { _overlayTextInputDialogValue = value; SetPropertyChanged(); } }
        public int OverlayTextInputDialogMaxLength { get => _overlayTextInputDialogMaxLength; protected set { _overlayTextInputDialogMaxLength = value; SetPropertyChanged(); } }

        public bool IsBookListFilterVisible { get => _isBookListFilterVisible; set { _isBookListFilterVisible = value; SetPropertyChanged(); } }
        public bool IsBookDetailsVisible { get => _isBookDetailsVisible; set { _isBookDetailsVisible = value; SetPropertyChanged(); } }

        public ObservableCollection<OverlayContextMenuItem> OverlayContextMenuItems { get => _overlayContextMenuItems; protected set { _overlayContextMenuItems = value; SetPropertyChanged(); } }

        public BaseActionToolbarState ToolbarActionState { get => _toolbarActionState; set { _toolbarActionState = value; SetPropertyChanged(); } }
        public ICommand ToolbarPrimaryActionCommand { get => _toolbarPrimaryActionCommand; set { _toolbarPrimaryActionCommand = value; SetPropertyChanged(); } }

        public ICommand OverlayDialogTapCommand { get => _overlayDialogTapCommand; set { _overlayDialogTapCommand = value; SetPropertyChanged(); } }
        public ICommand OverlayDialogTapPositiveCommand { get => _overlayDialogTapPositiveCommand; set { _overlayDialogTapPositiveCommand = value; SetPropertyChanged(); } }
        public ICommand OverlayDialogTapNegativeCommand { get => _overlayDialogTapNegativeCommand; set { _overlayDialogTapNegativeCommand = value; SetPropertyChanged(); } }

        public ICommand OverlayContextMenuItemselectedCommand { get => _overlayContextMenuItemselectedCommand; set { _overlayContextMenuItemselectedCommand = value; SetPropertyChanged(); } }

        /// <summary>
        /// CallerMemberName supplies the calling property's name, so each setter raises the event
        /// for itself without passing a string. There is no equality check before raising.
        /// </summary>
        protected void SetPropertyChanged([CallerMemberName] string property = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property));
        }

        /// <summary>
        /// This is the single gate every show method checks. It is virtual so a subclass can count
        /// further panels as an open overlay.
        /// </summary>
        protected virtual bool CheckOverlayVisible()
        {
            return IsOverlayVisible;
        }

        /// <summary>
        /// Title and message are trimmed, and null becomes empty. Null labels fall back to the
        /// shared OK and Cancel strings. The three callbacks are captured by the commands built
        /// here and stay reachable until OverlayDismiss nulls those commands.
        /// </summary>
        protected void ShowOverlayDialog(string title, string message, bool dismissOnTap = true, bool hasNegative = false, string positiveLabel = null, string negativeLabel = null, Action onPositive = null, Action onNegative = null, Action onDismiss = null)
        {
            if (CheckOverlayVisible())
                return;

            IsOverlayVisible = true;
            IsOverlayDialogVisible = true;
            IsOverlayDismissOnTap = dismissOnTap;
            IsOverlayDialogHasNegative = hasNegative;
            OverlayDialogTitle = (title ?? "").Trim();
            OverlayDialogMessage = (message ?? "").Trim();
            OverlayDialogPositiveActionLabel = positiveLabel ?? Strings.CommonOk;
            OverlayDialogNegativeActionLabel = negativeLabel ?? Strings.CommonCancel;

            OverlayDialogTapCommand = new Command(() => 
            {
                // IsOverlayDismissOnTap is read at tap time, not captured. With dismissOnTap
                // false, a background tap and the back button both do nothing, and only the two
                // buttons close the dialog.
                if (!IsOverlayDismissOnTap) 
                    return;

                OverlayDismiss();
                onDismiss?.Invoke();
            });

            OverlayDialogTapNegativeCommand = new Command(() =>
            {
                OverlayDismiss();
                onNegative?.Invoke();
            });

            OverlayDialogTapPositiveCommand = new Command(() =>
            {
                OverlayDismiss();
                onPositive?.Invoke();
            });
        }

        /// <summary>
        /// Mutates the caller's items: HasDivider is set on every entry except the last. For
        /// example, three items get true, true, false, and a single item gets false. items must not
        /// be null; an empty list shows an empty menu.
        /// </summary>
        protected void ShowOverlayContextMenu(List<OverlayContextMenuItem> items, Action<OverlayContextMenuItem> onSelect)
        {
            if (CheckOverlayVisible())
                return;

            IsOverlayVisible = true;
            IsOverlayContextMenuVisible = true;
            OverlayContextMenuItems = null;


            for(var i = 0; i < items.Count; i++)
            {
                items[i].HasDivider = (i < items.Count - 1);
            }

            OverlayContextMenuItems = new ObservableCollection<OverlayContextMenuItem>(items);
            OverlayContextMenuItemselectedCommand = new Command((obj) => 
            {
                // Copied before OverlayDismiss because that call nulls OverlayContextMenuItems;
                // the copy lets IsSelected be set on the shown items afterwards. obj is passed on
                // as an OverlayContextMenuItem, or as null if it is of another type.
                var menuItems = OverlayContextMenuItems;
                OverlayDismiss();

                if(menuItems != null)
                {
                    foreach (var i in menuItems)
                        i.IsSelected = (i == obj);

                    onSelect?.Invoke(obj as OverlayContextMenuItem);
                }
            });

            // A background tap closes the menu without calling onSelect.
            OverlayDialogTapCommand = new Command(OverlayDismiss);
        }

        /// <summary>
        /// The tap command is null, so neither a background tap nor the back button closes this
        /// overlay, although OnBackButtonPressed still reports back as handled. Only a direct
        /// OverlayDismiss call ends it.
        /// </summary>
        public void ShowOverlayLoadingDialog(string message = null)
        {
            if (CheckOverlayVisible())
                return;

            IsOverlayVisible = true;
            IsOverlayLoadingDialogVisible = true;
            OverlayDialogTapCommand = null;
            OverlayLoadingDialogMessage = message ?? Strings.CommonLoading;
        }

        /// <summary>
        /// Always shows Cancel and always closes on a background tap, whatever
        /// IsOverlayDismissOnTap holds. The input value is reset to empty on each call. maxLength
        /// defaults to 30 and is only exposed as a property; nothing here checks it.
        /// </summary>
        public void ShowTextInputDialog(string title, string message, Action<string> onPositive, int maxLength = 30)
        {
            if (CheckOverlayVisible())
                return;

            IsOverlayVisible = true;
            IsOverlayTextInputDialogVisible = true;
            IsOverlayDialogHasNegative = true;
            OverlayDialogTitle = (title ?? "").Trim();
            OverlayDialogMessage = (message ?? "").Trim();
            OverlayDialogPositiveActionLabel = Strings.CommonOk;
            OverlayDialogNegativeActionLabel = Strings.CommonCancel;

            OverlayTextInputDialogValue = "";
            OverlayTextInputDialogMaxLength = maxLength;

            OverlayDialogTapCommand = new Command(OverlayDismiss);
            OverlayDialogTapNegativeCommand = new Command(OverlayDismiss);
            OverlayDialogTapPositiveCommand = new Command(() =>
            {
                OverlayDismiss();
                // OverlayDismiss does not clear the input value, so the entered text is still
                // available here after the overlay closes.
                onPositive?.Invoke(OverlayTextInputDialogValue);
            });
        }

        /// <summary>
        /// Resets every panel, including the book list filter and details flags, so one call closes
        /// whatever is open. Title, message, labels and the input value keep their contents until
        /// the next show call overwrites them.
        /// </summary>
        protected virtual void OverlayDismiss()
        {
            IsOverlayVisible = false;
            IsOverlayDialogVisible = false;
            IsOverlayContextMenuVisible = false;
            IsOverlayLoadingDialogVisible = false;
            IsOverlayTextInputDialogVisible = false;

            IsOverlayDismissOnTap = false;

            IsBookListFilterVisible = false;
            IsBookDetailsVisible = false;

            OverlayDialogTapCommand = null;
            OverlayDialogTapNegativeCommand = null;
            OverlayDialogTapPositiveCommand = null;

            OverlayContextMenuItems = null;
            OverlayContextMenuItemselectedCommand = null;
        }

        protected virtual void OnToolbarPrimaryAction(BaseActionToolbarState state)
        {
            // for overrides
        }

        /// <summary>
        /// When an overlay is up, back acts like a background tap and always reports handled, even
        /// if that tap does nothing (dismissOnTap false, or a loading dialog with no tap command).
        /// Otherwise it returns false so the caller can handle back itself.
        /// </summary>
        public virtual bool OnBackButtonPressed()
        {
            if(IsOverlayVisible)
            {
                OverlayDialogTapCommand?.Execute(null);
                return true;
            }

            return false;
        }
    }
}
