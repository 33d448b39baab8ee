/*
 * A bindable context-menu entry. Each setter raises PropertyChanged even when the value is
 * unchanged, and equality and the hash code depend on Id alone.
 */
using System.ComponentModel;

namespace Normevia.Models;

public class OverlayContextMenuItem : INotifyPropertyChanged, IEquatable<OverlayContextMenuItem>
{
    /// <summary>
    /// Stays -1 until an Id is assigned, so unassigned items all compare equal.
    /// </summary>
    private int _id = -1;
    private string _icon;
    private string _label;
    private bool _isSelected;
    private bool _hasDivider;

    public int Id { get => _id; set { _id = value; this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Id))); } }
    public string Icon { get => _icon; set { _icon = value; this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Icon))); } }
    public string Label { get => _label; set { _label = value; this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Label))); } }
    public bool IsSelected { get => _isSelected; set { _isSelected = value; this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected))); } }
    public bool HasDivider { get => _hasDivider; set { _hasDivider = value; this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(HasDivider))); } }

    public event PropertyChangedEventHandler PropertyChanged;

    public override bool Equals(object obj)
    {
        return Equals(obj as OverlayContextMenuItem);
    }

    public bool Equals(OverlayContextMenuItem other)
    {
        // Two items with the same Id are equal even if their label, icon or selection differ,
        // which keeps Equals consistent with GetHashCode.
        return other != null &&
               Id == other.Id;
    }

    public override int GetHashCode()
    {
        return HashCode.Combine(Id);
    }
}
