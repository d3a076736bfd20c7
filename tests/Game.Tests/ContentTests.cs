/*
 * Checks ContentStoreParser on a fixed content-list JSON. Parse points GAME_DATA_DIR at a new temp
 * folder, resets Host and replaces Content.Instance, then parses into a second, fresh Content, so
 * nothing from an earlier test reaches the result. The tests read the filled sets, pictures,
 * trading items, backgrounds and sections, and sort the sections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DLC;
using DLC.Marshalling;
using UnityEngine;
using Xunit;

public class ContentTests
{
	/// <summary>
	/// Lakes is free, has size 3 and no images list. Towns is a TRADING set of size 2 whose images
	/// list marks index 1 free and maps it to image 5. Three sections share orders 10 and 20 to
	/// test the tie-break in sorting.
	/// </summary>
	const string ContentList = """
		{
			"success": true,
			"single_picture_cost": 10,
			"sections": [
				{ "section_id": "classic", "name": "Classic", "version": 1, "order": 10, "content_type": "PICTURES", "items": [ "Lakes", "Towns" ] },
				{ "section_id": "banners", "name": "Banners", "version": 1, "order": 30, "content_type": "BANNERS_SET", "items": [] },
				{ "section_id": "autumn", "name": "Autumn", "version": 1, "order": 10, "content_type": "PICTURES", "items": [ "Towns" ] },
				{ "section_id": "new", "name": "New", "version": 1, "order": 20, "content_type": "PICTURES", "items": [ "Towns" ] }
			],
			"picture_sets": [
				{ "package_id": "Lakes", "name": "Lakes", "free_for_download": true, "availability": true, "item_id": "", "size": 3, "type": "REGULAR", "version": 1 },
				{ "package_id": "Towns", "name": "Towns", "availability": true, "item_id": "towns", "size": 2, "type": "TRADING", "version": 1,
					"images": [ { "index": 1, "image": 5, "free": true } ] }
			],
			"banners": [],
			"trading_items": [],
			"bundles": [],
			"offers": [],
			"ribbons": [],
			"soundtracks": [],
			"string_sets": [],
			"networks": [],
			"backgrounds": [ { "name": "Sky", "filename": "Sky.jpg", "url_location": "content/backgrounds", "cover_url_location": "content/backgrounds/Covers", "version": 1 } ],
			"Localization": [],
			"Applications": []
		}
		""";

	static Content Parse(string json)
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", Directory.CreateTempSubdirectory().FullName);
		Host.Reset();
		Content.Instance = new Content();
		return ContentStoreParser.Parse(json, new Content());
	}

	[Fact]
	public void ContentListFillsSetsPicturesAndSections()
	{
		Content content = Parse(ContentList);

		Assert.Equal(new[] { "Lakes", "Towns" }, content.StoreSections["classic"].ContentIDs);
		Assert.Equal(StoreSectionContentType.PICTURES, content.StoreSections["classic"].ContentType);

		PictureSet lakes = content.PictureSets["Lakes"];
		Assert.Equal(new[] { 0, 1, 2 }, lakes.Pictures.Select(p => p.IndexInPictureSet));
		Assert.All(lakes.Pictures, p => Assert.True(p.IsFree));
		// File names count from 1: picture index 2 of Lakes is Lakes_3.jpg.
		Assert.Equal("Lakes_3.jpg", lakes.Pictures[2].Filename);

		PictureSet towns = content.PictureSets["Towns"];
		Assert.Equal(PictureSetType.TRADING, towns.PictureSetType);
		Assert.False(towns.Pictures[0].IsFree);
		Assert.True(towns.Pictures[1].IsFree);
		// Index 1 of Towns takes its file from image 5 and is named one higher, Towns_6.jpg.
		Assert.Equal("Towns_6.jpg", towns.Pictures[1].Filename);
		// Each TRADING picture gets a single id from item_id and its position counted from 1. Both
		// become trading items priced at single_picture_cost, 10.
		Assert.Equal(new[] { "towns_1", "towns_2" }, towns.Pictures.Select(p => p.SingleID));
		Assert.Equal(new[] { "towns_1", "towns_2" }, content.TradingItems.Keys.OrderBy(k => k));
		Assert.All(content.TradingItems.Values, item => Assert.Equal(10, item.VirtualCost));
		Assert.Equal("Sky.jpg", content.GameBackgrounds["Sky"].FileName);

		// With success false, no picture sets are filled.
		Assert.Empty(Parse(ContentList.Replace("\"success\": true", "\"success\": false")).PictureSets);
	}

	[Fact]
	public void StoreSectionsGoByOrderThenName()
	{
		var sections = new List<StoreSection>(Parse(ContentList).StoreSections.Values);
		sections.Sort();

		// Higher order sorts first, 30 before 20 before 10. The two order-10 sections then go by
		// name, Autumn before Classic.
		Assert.Equal(new[] { "banners", "new", "autumn", "classic" }, sections.Select(s => s.SectionID));
	}
}
