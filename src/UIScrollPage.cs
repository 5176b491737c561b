using UnityEngine;

/// <summary>
/// A page of _numSlots slots made from the slot prefab under the grid.
/// </summary>
public abstract class UIScrollPage : UIBase
{
    [SerializeField]
    protected GameObject _slotPrefab;
    [SerializeField]
    protected Transform _gridTF;
    protected int _numSlots;

    protected virtual void Awake()
    {
    }

    void Start()
    {
        for (int i = 0; i < _numSlots; i++)
        {
            InitSlot(Instantiate(_slotPrefab, _gridTF), i);
        }
        Hide();
    }

    protected abstract void InitSlot(GameObject go, int index);

    public void Toggle()
    {
        if (isShown)
        {
            Hide();
        }
        else
        {
            Show();
        }
    }
}
