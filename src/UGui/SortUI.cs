/*
 * Sort bar that cycles through the sort options of one ESortType and switches direction. It saves
 * both choices through SortHelper and passes the current option and direction to OnSortCallback.
 * Initial must run first, because the click handlers use SortOptions and SortType. Every change to
 * SortKind rewrites the caption.
 */
using System;
using System.Collections.Generic;
using Obrivel;
using UnityEngine;
using UnityEngine.UI;

namespace UGui {
public class SortUI : MonoBehaviour
{
    /// <summary>
    /// Set by the owning list. The buttons check it for null, so the bar works without a listener.
    /// </summary>
    public Action<SortOption, ESortDirection> OnSortCallback;

    public Text TextSortName;
    public Button ButtonSort;
    public Button ButtonAsc;
    public Button ButtonDesc;

    private int _sortKind = 0;

    public List<SortOption> SortOptions { get; protected set; }

    public ESortType SortType { get; protected set; }

    public ESortDirection SortDir { get; protected set; }

    public void Initial(ESortType inType, int inDefaultKind = -1)
    {
        SortType = inType;
        SortOptions = SortHelper.GetSortOptions(inType);
        // Restores the saved direction before the kind, so the arrow buttons match it immediately.
        SortDir = (ESortDirection)SortHelper.GetSortDir(inType);
        RefreshDirection();
        // With fewer than two options there is nothing to cycle, so the button is hidden and the
        // kind is forced to 0.
        if (SortOptions == null || SortOptions.Count <= 1)
        {
            UIHelper.SetActive(ButtonSort, false);
            SortKind = 0;
        }
        else
        {
            UIHelper.SetActive(ButtonSort, true);
            // An explicit default wraps, so 5 with 4 options selects 1. A saved kind is used
            // without wrapping; if it is out of range, CurrentOption falls back to an empty
            // option.
            SortKind = inDefaultKind < 0 ? SortHelper.GetSortKind(inType) : inDefaultKind % SortOptions.Count;
        }
        TextSortName.text = SortCaption;
    }

    public string SortCaption
    {
        get { return ManagerData.GameData.GetMessage(CurrentOption.Name); }
    }

    public SortOption CurrentOption
    {
        get
        {
            // An out-of-range kind, or no options, yields a new empty SortOption, so callers
            // always get an object and never null.
            if (SortOptions == null || SortKind >= SortOptions.Count)
                return new SortOption();
            return SortOptions[SortKind];
        }
    }

    public int SortKind
    {
        get { return _sortKind; }
        set
        {
            _sortKind = value;
            TextSortName.text = SortCaption;
        }
    }

    public void OnSortButtonClicked()
    {
        UIAudioHelper.Play(eAudioType.Select);
        // Adds one and wraps, so with 3 options kind 2 becomes 0. Runs only while the button is
        // visible, which requires at least two options.
        SortKind = (_sortKind += 1) % SortOptions.Count;
        SortHelper.SetSortKind(SortType, SortKind);
        if (OnSortCallback != null)
            OnSortCallback(CurrentOption, SortDir);
    }

    public void OnSortButtonAscClicked()
    {
        UIAudioHelper.Play(eAudioType.Select);
        // Each button shows the current direction, and clicking it switches to the other one. The
        // listener is called before the new direction is saved.
        SortDir = ESortDirection.Desc;
        if (OnSortCallback != null)
            OnSortCallback(CurrentOption, SortDir);
        SortHelper.SetSOrtDir(SortType, SortDir);
        RefreshDirection();
    }

    public void OnSortButtonDescClicked()
    {
        UIAudioHelper.Play(eAudioType.Select);
        SortDir = ESortDirection.Asc;
        if (OnSortCallback != null)
            OnSortCallback(CurrentOption, SortDir);
        SortHelper.SetSOrtDir(SortType, SortDir);
        RefreshDirection();
    }

    /// <summary>
    /// Exactly one arrow button is visible, the one for the current direction.
    /// </summary>
    protected void RefreshDirection()
    {
        UIHelper.SetActive(ButtonAsc, SortDir == ESortDirection.Asc);
        UIHelper.SetActive(ButtonDesc, SortDir == ESortDirection.Desc);
    }
}
}
