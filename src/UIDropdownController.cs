/*
 * Wraps a Dropdown to set its options and selection, and exposes its value as a reactive property.
 * The property is built on first access by polling the value each frame and publishing only
 * changes.
 */
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Dropdown))]
public class UIDropdownController : MonoBehaviour
{
    private Dropdown _dropdown;

    public Dropdown dropdown
    {
        get { return _dropdown ? _dropdown : _dropdown = GetComponent<Dropdown>(); }
    }

    private ReadOnlyReactiveProperty<int> dropdownValueReadOnlyReactiveProperty;

    public ReadOnlyReactiveProperty<int> DropDownValueReactiveProperty
    {
        get
        {
            return dropdownValueReadOnlyReactiveProperty ?? (dropdownValueReadOnlyReactiveProperty = this.UpdateAsObservable().Select(_ => dropdown.value).DistinctUntilChanged()
                .TakeUntilDisable(this).ToReadOnlyReactiveProperty());
        }
    }

    private void OnDisable()
    {
        // Disposing and clearing the property lets the next access after re-enabling build a fresh
        // one.
        if (dropdownValueReadOnlyReactiveProperty != null)
        {
            dropdownValueReadOnlyReactiveProperty.Dispose();
            dropdownValueReadOnlyReactiveProperty = null;
        }
    }

    public void SetupTexts(string[] text)
    {
        dropdown.ClearOptions();
        dropdown.AddOptions(text.Select(s => new Dropdown.OptionData(){image = null,text = s}).ToList());
    }

    public void SelectIndex(int index)
    {
        // Subscribers see this change on the next polled frame.
        dropdown.value = index;
    }
}
