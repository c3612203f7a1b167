using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One reel of a machine. It holds the reel's strip and shows VisibleRows of it, from the strip
/// position at the top row downward, plus one hidden cell above and one below. Spinning runs the
/// strip past; QuickStop lands it on the position the server sent, so the visible rows are
/// strip[position], strip[position + 1], ... (with wrap), the cells SpinResultGenerator reads.
/// </summary>
public class SlotReel : MonoBehaviour
{
    public int VisibleRows = 3;

    /// <summary>
    /// Strip symbols passing per second while spinning.
    /// </summary>
    public float SpinSpeed = 20f;

    public event Action OnSpinEnd;

    public bool IsSpinning { get; set; }

    private List<ReelCellData> _strip;
    private readonly List<ReelCell> _cells = new List<ReelCell>();
    private float _position;
    private int _shownPosition;
    private RectTransform _transform;

    public RectTransform Transform
    {
        get
        {
            _transform = _transform ?? GetComponent<RectTransform>();
            return _transform;
        }
    }

    /// <summary>
    /// Width of a cell: the reel's width.
    /// </summary>
    public float CellSize
    {
        get { return Transform.sizeDelta.x; }
    }

    /// <summary>
    /// Height of a row: the reel's height over its visible rows.
    /// </summary>
    public float CellHeight
    {
        get { return Transform.sizeDelta.y / VisibleRows; }
    }

    /// <summary>
    /// Takes the reel's strip, in strip order, and shows it from its current position.
    /// </summary>
    public void Init(List<ReelCellData> strip)
    {
        _strip = strip;
        while (_cells.Count < VisibleRows + 2)
        {
            _cells.Add(createCell(_cells.Count));
        }
        show(Wrap(_shownPosition));
    }

    public void Spin()
    {
        _position = _shownPosition;
        IsSpinning = true;
    }

    /// <summary>
    /// Lands a spinning reel on the given strip position at once and reports the end of its spin;
    /// a reel that is not spinning ignores it.
    /// </summary>
    public void QuickStop(int position)
    {
        if (!IsSpinning)
        {
            return;
        }
        IsSpinning = false;
        show(Wrap(position));
        foreach (var cell in _cells)
        {
            cell.Stop(cell.Data);
        }
        if (OnSpinEnd != null)
        {
            OnSpinEnd();
        }
    }

    /// <summary>
    /// The cells from the hidden one above to the hidden one below.
    /// </summary>
    public List<ReelCell> GetCells()
    {
        return _cells;
    }

    /// <summary>
    /// The image on visible row index (0 is the top row), or null outside the visible rows.
    /// </summary>
    public Image GetImageAtIndex(int index)
    {
        return index >= 0 && index < VisibleRows ? _cells[index + 1].Image : null;
    }

    private void Update()
    {
        if (!IsSpinning || _strip == null)
        {
            return;
        }
        // Symbols run downward, so the strip position at the top row goes back.
        _position -= SpinSpeed * Time.deltaTime;
        var top = Wrap(Mathf.FloorToInt(_position));
        if (top != _shownPosition)
        {
            show(top);
        }
    }

    private int Wrap(int position)
    {
        var length = _strip.Count;
        return ((position % length) + length) % length;
    }

    private void show(int position)
    {
        _shownPosition = position;
        var top = Transform.sizeDelta.y * (1 - Transform.pivot.y);
        for (int i = 0; i < _cells.Count; i++)
        {
            // Cell i shows row i - 1: the hidden row above the top is -1.
            var row = i - 1;
            _cells[i].SetData(_strip[Wrap(position + row)], CellHeight);
            _cells[i].Transform.localPosition = new Vector3(0, top - CellHeight * (row + 0.5f), 0);
        }
    }

    private ReelCell createCell(int index)
    {
        var cell = new GameObject("Cell" + index, typeof(RectTransform));
        cell.transform.SetParent(transform, false);
        var image = new GameObject("Image", typeof(RectTransform));
        image.transform.SetParent(cell.transform, false);
        image.AddComponent<Image>();
        image.AddComponent<Animator>();
        return cell.AddComponent<ReelCell>();
    }
}
