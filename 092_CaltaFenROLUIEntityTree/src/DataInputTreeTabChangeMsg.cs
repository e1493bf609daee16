/// <summary>
/// Carries a tree tab change between models: TreeTabModel sends either the clicked tab index or a
/// request to hide the tabs, and the receiver checks HiddenTab first.
/// </summary>
public class DataInputTreeTabChangeMsg
{
    private int _tabIndex { get; set; }
    public int TabIndex
    {
        get
        {
            return _tabIndex;
        }
        set
        {
            _tabIndex = value;
        }
    }

    private bool _hiddenTab { get; set; }
    public bool HiddenTab
    {
        get
        {
            return _hiddenTab;
        }
        set
        {
            _hiddenTab = value;
        }
    }
}
