/*
 * Lets the player step through picture-set filters with previous and next buttons, and shows the
 * current filter's section label. Init fills the list with the AllMyAlbum and Iotd filters plus
 * one filter per store section that holds pictures, then selects the first. Each change stores the
 * new predicate and name and raises OnSortingChanged.
 */
using System;
using Assets.Scripts.Shared;
using Assets.Scripts.Shared.Engine.UI;
using DLC;
using Game.UI.PictureSetBuilder.Predicates;
using SmartLocalization;
using UnityEngine;
using Utils;

public class PackagesSortingHolder : MonoBehaviour
{
    [SerializeField] private UILabel sortingNameLabel;

    [SerializeField] private GameObject prevSorting;

    [SerializeField] private GameObject nextSorting;
    private NavigationList<PictureSetsPredicatesBase> predicates;

    /// <summary>
    /// Starts with an empty handler so it can be raised without a null check.
    /// </summary>
    public event Action OnSortingChanged = () => { };

    private Predicate<PictureSet> _current;
    public Predicate<PictureSet> Current
    {
        get { return _current; }
    }

    private string _predicateName;
    public string PredicateName
    {
        get { return _predicateName; }
    }

    public void Init()
    {
        predicates = new NavigationList<PictureSetsPredicatesBase>();

        predicates.Add(new AllMyAlbumPredicate());
        predicates.Add(new IotdPredicate());
        foreach (var pair in Content.Instance.StoreSections)
        {
            // Only picture sections with at least one set get a filter, so empty sections never
            // appear in the rotation.
            if (pair.Value.ContentType == StoreSectionContentType.PICTURES && pair.Value.PictureSets.Count > 0)
            {
                predicates.Add(new StoreSectionPredicate(pair.Value));
            }
        }
        changePredicate(predicates[0]);

        UIEventListener.Get(prevSorting).onClick = pnPrevSorting;
        UIEventListener.Get(nextSorting).onClick = onNextSorting;
    }

    public void Dispose()
    {
        OnSortingChanged = null;
        UIEventListener.Get(prevSorting).onClick = null;
        UIEventListener.Get(nextSorting).onClick = null;
    }

    private void pnPrevSorting(GameObject sender)
    {
        changePredicate(predicates.MovePrevious);
    }

    private void onNextSorting(GameObject sender)
    {
        changePredicate(predicates.MoveNext);
    }

    private void changePredicate(PictureSetsPredicatesBase predicate)
    {
        // Two delegates are equal when they wrap the same method on the same object, so choosing
        // the filter already in use does nothing. On the first call, _current is null and the
        // check does not match.
        if (_current == new Predicate<PictureSet>(predicate.Predicate))
        {
            return;
        }

        _current = new Predicate<PictureSet>(predicate.Predicate);
        _predicateName = predicate.Name;
        setPredicationName(_predicateName);
        OnSortingChanged();
    }
    private void setPredicationName(string name)
    {
        // The filter name is placed, untranslated, after the localized "Section" text and wrapped
        // in guillemets.
        sortingNameLabel.text = LanguageManager.Instance.GetTextValue("Section") + " «" + name + "»";
    }
}
