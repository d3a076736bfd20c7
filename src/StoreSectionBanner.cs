/*
 * A carousel section that shows banners in a wrapping NGUI grid and moves on by itself. Init picks
 * banners through the shared Content.orderBanner and CurrentIndexBanner: with more than three
 * active it takes the next three from a random order kept across rebuilds, otherwise all of them
 * in order. Once isInit is set, enabling starts a timer that centres the next banner every
 * timeRefresh seconds, and a drag with momentum pauses one tick and syncs the index to the banner
 * the user left centred. The layout, cover and status overrides are empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DLC;
using Game.UI;

public class StoreSectionBanner : StoreSectionBase
{
	[SerializeField]
	UIScrollView _scroll;
	[SerializeField]
	UIGrid _grid;
	[SerializeField]
	UICenterOnChild _centerScroll;
	/// <summary>
	/// Read live from the grid's children, so counts follow the banner objects that exist now.
	/// </summary>
	private List<Transform> bannersList {
		get { return _grid.GetChildList(); }
	}
	[SerializeField]
	const int timeRefresh = 6;

	bool isInit = false;
	int currentIndexBanner = 0;
	
	[SerializeField]
	Carosel.UICarosel carosel;

	[HideInInspector]
	public bool allowedUpdateGridPos = true;

	 int maxBannerInCarousel = 3;

	IEnumerator Start() {
		// Half a second after Start, x and z of the world position are reset to 0, keeping y.
		yield return new WaitForSeconds(0.5f);
		transform.position = new Vector3(0, transform.position.y, 0);
	}
	
	public override void Init(StoreSection section)
	{
		List<StoreBanner> activeBanners = section.GetActiveBanners();

		// Example: 5 active and orderBanner already holding 5 entries, so the order is kept and
		// positions CurrentIndexBanner onward are taken three at a time. If the count changed, the
		// order is reshuffled and reading restarts at 0.
		if(activeBanners.Count > maxBannerInCarousel) {
			
			if(activeBanners.Count != Content.orderBanner.Count) {
				RandomizeOrderBanner(activeBanners.Count);
			}
			
			for(int i = 0; i < maxBannerInCarousel; i++) {
				AddBannerToRow(activeBanners[Content.orderBanner[Content.CurrentIndexBanner]]);
				Content.CurrentIndexBanner++;
			}
			
		} else {
			Content.orderBanner.Clear();
			int index = 0;
			
			foreach(StoreBanner item in activeBanners) {
				Content.orderBanner.Add(index);
				AddBannerToRow(item);
				index++;
			}
		}

		UpdateGrid();
		carosel.Init();
		isInit = true;

		if(gameObject.activeInHierarchy) {
			OnEnableBannerSection();
		}

	}

	/// <summary>
	/// Draws without replacement: each step picks a random remaining index (Range excludes its
	/// upper bound), appends it and removes it. For count 3 the result is a permutation such as 2,
	/// 0, 1.
	/// </summary>
	private void RandomizeOrderBanner (int count) {
		Content.CurrentIndexBanner = 0;
		Content.orderBanner.Clear();

		List<int> indexList = new List<int>();

		for(int i = 0; i < count; i++) {
			indexList.Add(i);
		}

		for(int i = 0; i < count; i++) {
			int range = UnityEngine.Random.Range(0, indexList.Count);

			Content.orderBanner.Add(indexList[range]);
			indexList.Remove(indexList[range]);
		}
	}

	public override void UpdatePackagesCover(string name)
	{
	}

	public override void UpdatePackagesStatus()
	{
	}

	public override Coroutine Reposition()
	{
		// A null return makes the builder's yield wait one frame.
		return null;
	}

	public override List<IHaveTexture> GetVisibleLoadingTextures()
	{
		return new List<IHaveTexture>(0);
	}

	void AddBannerToRow(StoreBanner banner)
	{
		GameObject banObject = NGUITools.AddChild (_grid.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.STORE_BANNER));
		BannerBehaviour banBeh = banObject.GetComponentInChildren<BannerBehaviour>();
		
		banBeh.Init(banner);			
	}

	public override void Dispose()
	{
		OnDisableBannnerSection();
		carosel.Dispose();

		while (_grid.transform.childCount > 0) {
			BannerBehaviour banBeh = _grid.transform.GetChild(0).GetComponentInChildren<BannerBehaviour>(true);
			if(banBeh != null){
				banBeh.Dispose();
			}
		}

		NGUITools.Destroy(this.gameObject);
	}

	public override void _OnEnable()
	{
		OnEnableBannerSection();
	}

	public override void _OnDisable()
	{
		OnDisableBannnerSection();
	}

	void OnEnableBannerSection()
	{
		// Disables first, so repeated enables never run two timers or add onMomentumMove twice.
		if(isInit) {
			OnDisableBannnerSection();
			StartCoroutine(UpdateScrollPositionCorutine());
			_scroll.onMomentumMove += onMomentumMove;
		}
	}

	void OnDisableBannnerSection()
	{
		if(isInit) {
			StopAllCoroutines();
			_scroll.onMomentumMove -= onMomentumMove;
		}
	}

	/// <summary>
	/// Each tick either advances the index, wrapping to 0, and centres that banner, or after a drag
	/// syncs the index to the centred banner and allows advancing again.
	/// </summary>
	IEnumerator UpdateScrollPositionCorutine()
	{
		while(true) {
			yield return new WaitForSeconds(timeRefresh);
			if(allowedUpdateGridPos) {
				UpdateIndexPos();
				Next(bannersList[currentIndexBanner].transform);
			} else {
				UpdateCenteredPos();
				allowedUpdateGridPos = true;
			}
		}
	}
	void UpdateIndexPos()
	{
		currentIndexBanner++;
		
		currentIndexBanner = currentIndexBanner >= bannersList.Count ? 0 : currentIndexBanner;
	}
	
	void UpdateCenteredPos()
	{
		
		// Walks the index forward, wrapping, until it points at the object UICenterOnChild has
		// centred.
		while (!IsCurrentBanner(bannersList[currentIndexBanner].gameObject)) {
			UpdateIndexPos();
		}

	}

	public bool IsCurrentBanner (GameObject currentBanner) {
		return Equals(currentBanner, _centerScroll.centeredObject);
	}

	void onMomentumMove()
	{
		allowedUpdateGridPos = false;
	}

	public void UpdateGrid () {
		if(_grid == null) {
			_grid = GetComponentInChildren<UIGrid>();
		}
		
		// The wrap component reorders the children by scroll position before the grid lays them
		// out.
		_grid.GetComponent<UIWrapContent>().SortBasedOnScrollMovement();
		_grid.Reposition();
	}

	public void UpdateGridAndResetScroll () {
		UpdateGrid();
		_scroll.ResetPosition();
	}

	public void RecenterScroll() {
		_centerScroll.Recenter();
	}

	public void Next (Transform nextObject) {
		_centerScroll.Recenter();
		_centerScroll.CenterOn(nextObject);
	}

	/// <summary>
	/// Rebuilds in place: stops the timer, disposes the carousel, activates every banner, removes
	/// the wrap component and disposes all banners. It then adds a fresh UIWrapContent with item
	/// size 1450 and reruns Init, which sets isInit again and restarts the timer if active.
	/// </summary>
	public void DeleteBanner(StoreSection section) {
		OnDisableBannnerSection();
		carosel.Dispose();
		UpdateBanners();
		
		NGUITools.Destroy(_grid.GetComponent<UIWrapContent>());
		
		while (bannersList.Count != 0) {
			BannerBehaviour banBeh = _grid.GetComponentInChildren<BannerBehaviour>();
			if (banBeh != null) {
				banBeh.Dispose();
			}
		}
		
		isInit = false;
		UIWrapContent wrap = _grid.gameObject.AddComponent<UIWrapContent>();
		wrap.itemSize = 1450;
		wrap.cullContent = false;
		wrap.hideInactive = true;
		
		Init(section);
	}

	private void UpdateBanners () {
		foreach(Transform banner in bannersList) {
			banner.gameObject.SetActive(true);
		}
	}
}
