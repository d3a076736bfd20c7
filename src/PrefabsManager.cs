/*
 * Maps each PREFABS_FEATURES value to a Resources path and loads the prefab stored there.
 * LoadPrefab first makes sure the path is in the static PrefabsStorage cache, filling it through
 * the switch in GetPrefabPath on the first request for that value. It then reads the cached path
 * and hands it to Resources.Load. Only path strings are cached, so the asset is loaded again on
 * each call. Any failure along the way, including a value with no path, ends in a null return
 * rather than an exception, so callers must check the result.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class PrefabsManager
{
    /// <summary>
    /// Cache of resolved paths, shared by all callers. An entry is added only for a non-empty path
    /// and is never removed or replaced, so once a value's path is stored it stays fixed.
    /// </summary>
    private static Dictionary<PREFABS_FEATURES, String> PrefabsStorage = new Dictionary<PREFABS_FEATURES, string>();
    
    /// <summary>
    /// Keys for prefab lookup. Each member declared here has a case in GetPrefabPath, so the
    /// default branch is reached only by a value outside these names, such as an integer cast to
    /// this type. A new member needs a matching case there, or LoadPrefab logs an error and returns
    /// null for it.
    /// </summary>
    public enum PREFABS_FEATURES
    {
        CLAIM_REWARD_VIEW,
        BACKGROUND_VIEW,
        BACKGROUND_ELEMENT,
        ZOOM_VIEW,
        CONGRATULATIONS_VIEW,
        LOADING_VIEW,
        LOADING_OVERLAY_VIEW,
        POP_UP_OK_VIEW,
        POP_UP_YES_NO_VIEW,
        POP_UP_FIRST_PHOTO_VIEW,
        POP_UP_SINGLE_PICTURE_VIEW,
        POP_UP_NO_ADS,
        POP_UP_NICKNAME,
        POP_UP_GOTO_IOTD,
        POP_UP_NEWS,
        POP_UP_ADVERTIZING_TIME,
        POP_UP_PACKAGES_PREVIEW,
        POP_UP_CONGRATULATION,
        SOCIAL_PHOTOS_VIEW,
        SOCIAL_PHOTOS_ITEM,
        MY_PICTURES_SETS_VIEW,
        MY_PICTURES_SETS_ITEM,
        MY_PICTURES_SETS_MORE_PUZZLES_ITEM,
        MY_PICTURE_SETS_PHOTO_ITEM,
        MY_PICTURE_SETS_SOCIAL_PHOTO,
        MY_ALBUM_VIEW,
        MY_ALBUM_PAGE,
        MY_ALBUM_PACKAGE_ITEM,
        REGULAR_PACKAGE_ITEM,
        IOTD_PACKAGE_ITEM,
        MY_ALBUM_MY_PHOTO,
        MY_ALBUM_IOTD,
        MY_ALBUM_MORE_PUZZLES,
        SETTINGS_VIEW,
        POWER_UP_VIEW,
        MAIN_VIEW,
        REGULAR_PAGE_ITEM,
        MY_IMAGES_PAGE_ITEM,
        IOTD_PAGE_ITEM,
        SOCIAL_PAGE_ITEM,
        STORE_COINS_VIEW,
        STORE_VIEW,
        STORE_PACKAGE_ITEM,
        STORE_SECTION_SET,
        STORE_BANNER,
        STORE_SECTION_BANNER_SET,
        STORE_SOCIAL_SECTION_SET,
        STORE_SOCIAL_SECTION_SHARE_PHOTO,
        STORE_SOCIAL_SECTION_NEXT_PHOTO,
        STORE_SOCIAL_PHOTO_ITEM,
        PREVIEW_PICTURE_VIEW,
        UNLOCK_PICTURES_VIEW,
        PREVIEW_PACKAGE_VIEW,
        PREVIEW_PACKAGE_ITEM,
        GAME_MENU,
        FRIENDS_VIEW,
        FRIENDS_LIST_VIEW,
        FRIENDS_LIST_ITEM,
        PIGGY_BANK_VIEW,
        DOWNLOADING_PACKAGES_VIEW,
        FULLSCREEN_BANNER_VIEW,
        GAME_PAUSED_VIEW,
        SPECIAL_OFFER_VIEW,
        SPECIAL_EVENT_VIEW,
        SPECIAL_HELP_EVENT_VIEW,
        SPECIAL_EVENT_REWARD_ITEM,
        START_GAME_EVENT_VIEW,
        CHARACTER_VIEW_INFO,
        START_MINI_GAME_VIEW,
        TIMER_NEXT_TASK_VIEW,
        CONGRATULATION_SPECIAL_EVENT_VIEW,
        SPECIAL_EVENT_ROW,
        SPECIAL_EVENT_HEADER_ROW,
        TUTORIAL_BANNER_2_VIEW,
        TUTORIAL_BANNER_4_VIEW,
        TUTORIAL_CLOUD_VIEW,
        DAILY_GIFT_VIEW,
        FLY_ICON_POWER_UP,
        POWER_UP_ANIMATION,
        WEEKLY_CHEST,
        OFFER_VIEW,
        MONEY_ANIMATION,
        MONEY_ANIMATION_WITH_COINS_STORE,
        STAR_SHINE_ANIMATION,
        MONEY_ICON,
        COMMUNITY_VIEW,
        COMMUNITY_FRIENDS_ROW,
        AVATAR,
        MEDAL_INFO,
        COMMUNITY_PROFILE_VIEW,
        COMMUNITY_MSG_ROW,
        COMMUNITY_SHARED_PHOTO_ITEM,
        COMMUNITY_SHARED_PHOTO_SECTION,
        POSTING_PHOTO_MENU_VIEW,
        POSTING_PHOTO_VIEW,
        INFO_SHARING_PHOTO_VIEW,
        INFO_SHARING_PHOTO_COMMENT_ITEM,
        RANDOM_GIFT_VIEW,
        DOWNLOADING_ONE_PICTURE_VIEW,
        SELECTOR_DIFFICULTY_VIEW,
        SUPPORT_SECTION,
        COMMUNITY_MSG_ROW_INFO_SHARED_PHOTO,
        CASHBACK_MONEY_ANIMATION,
        ACHIEVEMENTS_VIEW,
        ACHIEVEMENTS_ROW,
        CALENDAR_VIEW,
        CALENDAR_ITEM,
        PLANT_GROWING_GAME,
        SCAM_VIEW
    }
    
    /// <summary>
    /// Returns the prefab GameObject, or null in three cases. If no path exists for the value, the
    /// dictionary indexer throws KeyNotFoundException and the catch swallows it. If no asset lies
    /// at the path, Resources.Load returns null. If the asset is not a GameObject, the as cast
    /// yields null. Example: the first call with MAIN_VIEW stores "Prefabs/UI/Main/MainView" and
    /// then loads it; a second call skips the switch and reads the cached string.
    /// </summary>
    public static GameObject LoadPrefab(PREFABS_FEATURES feature)
    {
        try
        {
            // Fills the cache on first use; the indexer below depends on it and throws, into the
            // catch, when no path could be added.
            AddPrefabToDictionary(feature);

            string path = PrefabsStorage[feature];
            return Resources.Load(path) as GameObject;
        }
        catch (Exception)
        {
            // Every exception ends here as null; for a value without a path, the only trace is the
            // error GetPrefabPath logs.
            return null;
        }
    }

    /// <summary>
    /// Runs the switch only when the value has no cached path. A value that hits the default branch
    /// is never cached, so every later request for it runs the switch and logs the error again.
    /// </summary>
    private static void AddPrefabToDictionary(PREFABS_FEATURES feature)
    {
        if(!PrefabsStorage.ContainsKey(feature))
            GetPrefabPath(feature);
    }

    /// <summary>
    /// Returns nothing: it resolves the path for one value and, when the path is non-empty, adds it
    /// to PrefabsStorage. Paths are relative to a Resources folder and carry no file extension, as
    /// Resources.Load expects. The caller has already made sure the key is absent.
    /// </summary>
    private static void GetPrefabPath(PREFABS_FEATURES feature)
    {
        // Stays empty only when no case matches, which is what keeps such a value out of the cache
        // below.
        string path = string.Empty;
        switch (feature)
        {
            // Case order does not affect the result, since each value matches exactly one case;
            // the groups below loosely follow the asset folders.
            case PREFABS_FEATURES.CLAIM_REWARD_VIEW:
                path = "Prefabs/UI/ClaimRewardView";
                break;
            // Member names use MY_PICTURES_SETS for some values and MY_PICTURE_SETS for others,
            // yet all five resolve into the same MyPictureSets folder.
            case PREFABS_FEATURES.MY_PICTURES_SETS_VIEW:
                path = "Prefabs/UI/MyPictureSets/MyPictureSetsView";
                break;
            case PREFABS_FEATURES.MY_PICTURES_SETS_ITEM:
                path = "Prefabs/UI/MyPictureSets/MyPictureSetsItem";
                break;
            case PREFABS_FEATURES.MY_PICTURE_SETS_PHOTO_ITEM:
                path = "Prefabs/UI/MyPictureSets/MyPictureSetsPhotoItem";
                break;
            case PREFABS_FEATURES.MY_PICTURE_SETS_SOCIAL_PHOTO:
                path = "Prefabs/UI/MyPictureSets/MyPictureSetsSocialPhotoItem";
                break;
            case PREFABS_FEATURES.MY_PICTURES_SETS_MORE_PUZZLES_ITEM:
                path = "Prefabs/UI/MyPictureSets/MyPictureSetsMorePuzzlesItem";
                break;
            // These two sit under Community in the asset tree, although their names carry no
            // community prefix.
            case PREFABS_FEATURES.SOCIAL_PHOTOS_VIEW:
                path = "Prefabs/UI/Community/SocialPhotos/SocialPhotosView";
                break;
            case PREFABS_FEATURES.SOCIAL_PHOTOS_ITEM:
                path = "Prefabs/UI/Community/SocialPhotos/SocialPhotosItem";
                break;
            
            // Views kept directly in Prefabs/UI with no subfolder, through UNLOCK_PICTURES_VIEW
            // below.
            case PREFABS_FEATURES.DAILY_GIFT_VIEW:
                path = "Prefabs/UI/DailyGiftView";
                break;
            case PREFABS_FEATURES.LOADING_VIEW:
                path = "Prefabs/UI/LoadingView";
                break;
            case PREFABS_FEATURES.LOADING_OVERLAY_VIEW:
                path = "Prefabs/UI/LoadingOverlayView";
                break;
            case PREFABS_FEATURES.SETTINGS_VIEW:
                path = "Prefabs/UI/SettingsView";
                break;
            case PREFABS_FEATURES.PREVIEW_PICTURE_VIEW:
                path = "Prefabs/UI/PreviewPictureView";
                break;
            // The asset name is singular, UnlockPictureView, unlike the plural member name.
            case PREFABS_FEATURES.UNLOCK_PICTURES_VIEW:
                path = "Prefabs/UI/UnlockPictureView";
                break;
            // Not every pop-up asset ends in View: POP_UP_NO_ADS, POP_UP_ADVERTIZING_TIME,
            // POP_UP_FIRST_PHOTO_VIEW and POP_UP_PACKAGES_PREVIEW map to names without it, so when
            // renaming, follow the path rather than the member.
            case PREFABS_FEATURES.POP_UP_OK_VIEW:
                path = "Prefabs/UI/PopUps/PopUpOkView";
                break;
            case PREFABS_FEATURES.POP_UP_YES_NO_VIEW:
                path = "Prefabs/UI/PopUps/PopUpYesNoView";
                break;
            case PREFABS_FEATURES.POP_UP_SINGLE_PICTURE_VIEW:
                path = "Prefabs/UI/PopUps/PopUpSinglePictureView";
                break;
            // Maps to PopUpIOTDView, not to a name built from GOTO.
            case PREFABS_FEATURES.POP_UP_GOTO_IOTD:
                path = "Prefabs/UI/PopUps/PopUpIOTDView";
                break;
            case PREFABS_FEATURES.POP_UP_NO_ADS:
                path = "Prefabs/UI/PopUps/PopUpNoAds";
                break;
            case PREFABS_FEATURES.POP_UP_NICKNAME:
                path = "Prefabs/UI/PopUps/PopUpNickNameView";
                break;
            case PREFABS_FEATURES.POP_UP_NEWS:
                path = "Prefabs/UI/PopUps/PopUpNewsView";
                break;
            case PREFABS_FEATURES.POP_UP_ADVERTIZING_TIME:
                path = "Prefabs/UI/PopUps/PopUpAdvertizingTime";
                break;
            // Listed among the pop-ups but stored in its own ScamView folder rather than in
            // PopUps.
            case PREFABS_FEATURES.SCAM_VIEW:
                path = "Prefabs/UI/ScamView/ScamView";
                break;
            case PREFABS_FEATURES.POP_UP_FIRST_PHOTO_VIEW:
                path = "Prefabs/UI/PopUps/PopUpFirstPhoto";
                break;
            case PREFABS_FEATURES.POP_UP_PACKAGES_PREVIEW:
                path = "Prefabs/UI/PopUps/PopUpPackagesPreview";
                break;
            // The asset is PopUpOkCongratulation, separate from CONGRATULATIONS_VIEW further down,
            // which lives in Prefabs/UI/Congratulations.
            case PREFABS_FEATURES.POP_UP_CONGRATULATION:
                path = "Prefabs/UI/PopUps/PopUpOkCongratulation";
                break;
            // Page items and package items for the main screen all share the Main folder.
            case PREFABS_FEATURES.MAIN_VIEW:
                path = "Prefabs/UI/Main/MainView";
                break;
            case PREFABS_FEATURES.REGULAR_PAGE_ITEM:
                path = "Prefabs/UI/Main/RegularPageItem";
                break;
            case PREFABS_FEATURES.MY_IMAGES_PAGE_ITEM:
                path = "Prefabs/UI/Main/MyImagesPageItem";
                break;
            case PREFABS_FEATURES.IOTD_PAGE_ITEM:
                path = "Prefabs/UI/Main/IOTDPageItem";
                break;
            case PREFABS_FEATURES.REGULAR_PACKAGE_ITEM:
                path = "Prefabs/UI/Main/RegularPackageItem";
                break;
            case PREFABS_FEATURES.IOTD_PACKAGE_ITEM:
                path = "Prefabs/UI/Main/IOTDPackageItem";
                break;
            case PREFABS_FEATURES.SOCIAL_PAGE_ITEM:
                path = "Prefabs/UI/Main/SocialPageItem";
                break;
            // MY_ALBUM_IOTD maps to MyAlbumIotd, spelled differently from the IOTD names used
            // under Main.
            case PREFABS_FEATURES.MY_ALBUM_VIEW:
                path = "Prefabs/UI/MyAlbum/MyAlbumView";
                break;
            case PREFABS_FEATURES.MY_ALBUM_PAGE:
                path = "Prefabs/UI/MyAlbum/MyAlbumPage";
                break;
            case PREFABS_FEATURES.MY_ALBUM_PACKAGE_ITEM:
                path = "Prefabs/UI/MyAlbum/MyAlbumPackageItem";
                break;
            case PREFABS_FEATURES.MY_ALBUM_MY_PHOTO:
                path = "Prefabs/UI/MyAlbum/MyAlbumMyPhoto";
                break;
            case PREFABS_FEATURES.MY_ALBUM_IOTD:
                path = "Prefabs/UI/MyAlbum/MyAlbumIotd";
                break;
            case PREFABS_FEATURES.MY_ALBUM_MORE_PUZZLES:
                path = "Prefabs/UI/MyAlbum/MyAlbumMorePuzzles";
                break;
            // In the Store group the asset names do not always mirror the members: the social
            // photo item maps to plain SocialPhotoItem and the next-photo member to
            // StoreSocialSectionNext.
            case PREFABS_FEATURES.STORE_VIEW:
                path = "Prefabs/UI/Store/StoreView";
                break;
            case PREFABS_FEATURES.STORE_PACKAGE_ITEM:
                path = "Prefabs/UI/Store/StorePackageItem";
                break;
            case PREFABS_FEATURES.STORE_SOCIAL_SECTION_SET:
                path = "Prefabs/UI/Store/StoreSocialSectionSet";
                break;
            case PREFABS_FEATURES.STORE_SOCIAL_SECTION_SHARE_PHOTO:
                path = "Prefabs/UI/Store/StoreSocialSectionSharePhoto";
                break;
            case PREFABS_FEATURES.STORE_SOCIAL_SECTION_NEXT_PHOTO:
                path = "Prefabs/UI/Store/StoreSocialSectionNext";
                break;
            case PREFABS_FEATURES.STORE_SOCIAL_PHOTO_ITEM:
                path = "Prefabs/UI/Store/SocialPhotoItem";
                break;
            // Banner assets sit one level deeper, in Store/Banners; FULLSCREEN_BANNER_VIEW is
            // stored there too, although its name has no STORE prefix.
            case PREFABS_FEATURES.STORE_BANNER:
                path = "Prefabs/UI/Store/Banners/StoreBanner";
                break;
            case PREFABS_FEATURES.STORE_SECTION_BANNER_SET:
                path = "Prefabs/UI/Store/Banners/StoreSectionBanner";
                break;
            case PREFABS_FEATURES.FULLSCREEN_BANNER_VIEW:
                path = "Prefabs/UI/Store/Banners/FullScreenBanner";
                break;
            case PREFABS_FEATURES.STORE_SECTION_SET:
                path = "Prefabs/UI/Store/StoreSectionSet";
                break;
            // Coin store assets use their own StoreCoins folder, separate from Store.
            case PREFABS_FEATURES.STORE_COINS_VIEW:
                path = "Prefabs/UI/StoreCoins/StoreCoinsView";
                break;
            case PREFABS_FEATURES.PREVIEW_PACKAGE_VIEW:
                path = "Prefabs/UI/Preview/PreviewPackageView";
                break;
            case PREFABS_FEATURES.PREVIEW_PACKAGE_ITEM:
                path = "Prefabs/UI/Preview/PreviewPackageItem";
                break;
            case PREFABS_FEATURES.ZOOM_VIEW:
                path = "Prefabs/UI/ZoomView";
                break;
            // Game-screen prefabs; GAME_PAUSED_VIEW, listed further down, shares this Game folder.
            case PREFABS_FEATURES.GAME_MENU:
                path = "Prefabs/UI/Game/GameMenu";
                break;
            case PREFABS_FEATURES.POWER_UP_VIEW:
                path = "Prefabs/UI/Game/PowerUpVIew";
                break;
            case PREFABS_FEATURES.CONGRATULATIONS_VIEW:
                path = "Prefabs/UI/Congratulations/CongratulationsView";
                break;
            // Of all the paths here, only these two and PLANT_GROWING_GAME lie outside Prefabs/UI;
            // the background assets sit directly in Prefabs.
            case PREFABS_FEATURES.BACKGROUND_VIEW:
                path = "Prefabs/BackgroundView";
                break;
            case PREFABS_FEATURES.BACKGROUND_ELEMENT:
                path = "Prefabs/BackgroundElement";
                break;
            case PREFABS_FEATURES.GAME_PAUSED_VIEW:
                path = "Prefabs/UI/Game/GamePausedView";
                break;
            case PREFABS_FEATURES.FRIENDS_VIEW:
                path = "Prefabs/UI/Friends/FriendsView";
                break;
            // FRIENDS_LIST_VIEW maps to FriendsListHolder and FRIENDS_LIST_ITEM to FriendItem.
            case PREFABS_FEATURES.FRIENDS_LIST_VIEW:
                path = "Prefabs/UI/Friends/FriendsListHolder";
                break;
            case PREFABS_FEATURES.FRIENDS_LIST_ITEM:
                path = "Prefabs/UI/Friends/FriendItem";
                break;
            // Community assets are split between CommunityView/TabSocial, CommunityView/TabProfile
            // and the Community folder itself, while the profile view has its own
            // CommunityProfileView folder.
            case PREFABS_FEATURES.COMMUNITY_VIEW:
                path = "Prefabs/UI/Community/CommunityView/CommunityView";
                break;
            case PREFABS_FEATURES.COMMUNITY_FRIENDS_ROW:
                path = "Prefabs/UI/Community/CommunityView/TabSocial/CommunityFriendsRow";
                break;
            // The asset name here is lowercase avatar.
            case PREFABS_FEATURES.AVATAR:
                path = "Prefabs/UI/Community/CommunityView/TabProfile/avatar";
                break;
            case PREFABS_FEATURES.MEDAL_INFO:
                path = "Prefabs/UI/Community/CommunityView/TabProfile/MedalInfo";
                break;
            case PREFABS_FEATURES.COMMUNITY_PROFILE_VIEW:
                path = "Prefabs/UI/Community/CommunityProfileView/CommunityProfileView";
                break;
            case PREFABS_FEATURES.COMMUNITY_MSG_ROW:
                path = "Prefabs/UI/Community/CommunityView/TabSocial/CommunityMsgRow";
                break;
            // Maps to SharedImageItem rather than a SharedPhoto name.
            case PREFABS_FEATURES.COMMUNITY_SHARED_PHOTO_ITEM:
                path = "Prefabs/UI/Community/CommunityView/TabProfile/SharedImageItem";
                break;
            case PREFABS_FEATURES.COMMUNITY_SHARED_PHOTO_SECTION:
                path = "Prefabs/UI/Community/SectionSharedPhoto";
                break;
            case PREFABS_FEATURES.COMMUNITY_MSG_ROW_INFO_SHARED_PHOTO:
                path = "Prefabs/UI/Community/CommunityView/TabSocial/CommunityMsgRowInfoSharedPhoto";
                break;
            case PREFABS_FEATURES.SUPPORT_SECTION:
                path = "Prefabs/UI/Community/SupportSection";
                break;
            // PIGGY_BANK_VIEW has its own folder, while DOWNLOADING_PACKAGES_VIEW sits directly in
            // Prefabs/UI.
            case PREFABS_FEATURES.PIGGY_BANK_VIEW:
                path = "Prefabs/UI/PiggyBank/PiggyBankView";
                break;
            case PREFABS_FEATURES.DOWNLOADING_PACKAGES_VIEW:
                path = "Prefabs/UI/DownloadingPackagesView";
                break;
            case PREFABS_FEATURES.SPECIAL_OFFER_VIEW:
                path = "Prefabs/UI/SpecialOffers/SpecialOfferView";
                break;
            // The tutorial member names and asset names differ only in casing and underscores.
            case PREFABS_FEATURES.TUTORIAL_BANNER_2_VIEW:
                path = "Prefabs/UI/Tutorial/TutorialBanner2View";
                break;
            case PREFABS_FEATURES.TUTORIAL_BANNER_4_VIEW:
                path = "Prefabs/UI/Tutorial/TutorialBanner4View";
                break;
            case PREFABS_FEATURES.TUTORIAL_CLOUD_VIEW:
                path = "Prefabs/UI/Tutorial/TutorialCloudView";
                break;
            // FLY_ICON_POWER_UP maps to FlyIconMagnet, an asset named differently from the member.
            case PREFABS_FEATURES.FLY_ICON_POWER_UP:
                path = "Prefabs/UI/PowerUpAnimation/FlyIconMagnet";
                break;
            case PREFABS_FEATURES.POWER_UP_ANIMATION:
                path = "Prefabs/UI/PowerUpAnimation/PowerUpAnimator";
                break;
            case PREFABS_FEATURES.OFFER_VIEW:
                path = "Prefabs/UI/Offer/OfferView";
                break;
            // These share the MoneyAnimation folder with CASHBACK_MONEY_ANIMATION further down,
            // which maps to MoneyCashBackAnimation.
            case PREFABS_FEATURES.MONEY_ANIMATION:
                path = "Prefabs/UI/MoneyAnimation/MoneyAnimation";
                break;
            case PREFABS_FEATURES.MONEY_ANIMATION_WITH_COINS_STORE:
                path = "Prefabs/UI/MoneyAnimation/MoneyAnimationWithCoinsStore";
                break;
            // Stored with the achievement assets, not with the other animations.
            case PREFABS_FEATURES.STAR_SHINE_ANIMATION:
                path = "Prefabs/UI/Achievements/StarShineAnimation";
                break;
            case PREFABS_FEATURES.MONEY_ICON:
                path = "Prefabs/UI/MoneyAnimation/MoneyIcon";
                break;
            // POSTING_PHOTO members map to PostPhoto names, and the comment item maps to plain
            // CommentItem.
            case PREFABS_FEATURES.POSTING_PHOTO_MENU_VIEW:
                path = "Prefabs/UI/PostingPhoto/PostPhotoMenuView";
                break;
            case PREFABS_FEATURES.POSTING_PHOTO_VIEW:
                path = "Prefabs/UI/PostingPhoto/PostPhotoView";
                break;
            case PREFABS_FEATURES.INFO_SHARING_PHOTO_VIEW:
                path = "Prefabs/UI/PostingPhoto/InfoSharingPhotoView";
                break;
            case PREFABS_FEATURES.INFO_SHARING_PHOTO_COMMENT_ITEM:
                path = "Prefabs/UI/PostingPhoto/CommentItem";
                break;
            // Special event views each sit in a folder named after the asset, except the help view
            // and reward item, which share SpecialEventView; the table rows go one level deeper,
            // in TableRecords.
            case PREFABS_FEATURES.SPECIAL_EVENT_VIEW:
                path = "Prefabs/UI/SpecialEvent/SpecialEventView/SpecialEventView";
                break;
            case PREFABS_FEATURES.SPECIAL_HELP_EVENT_VIEW:
                path = "Prefabs/UI/SpecialEvent/SpecialEventView/SpecialEventHelpView";
                break;
            case PREFABS_FEATURES.SPECIAL_EVENT_REWARD_ITEM:
                path = "Prefabs/UI/SpecialEvent/SpecialEventView/SpecialEventRewardItem";
                break;
            case PREFABS_FEATURES.START_GAME_EVENT_VIEW:
                path = "Prefabs/UI/SpecialEvent/StartGameEventView/StartGameEventView";
                break;
            // CHARACTER_VIEW_INFO maps to CharacterInfoView, with the words in a different order.
            case PREFABS_FEATURES.CHARACTER_VIEW_INFO:
                path = "Prefabs/UI/SpecialEvent/CharacterInfoView/CharacterInfoView";
                break;
            case PREFABS_FEATURES.START_MINI_GAME_VIEW:
                path = "Prefabs/UI/SpecialEvent/StartMiniGameView/StartMiniGameView";
                break;
            case PREFABS_FEATURES.TIMER_NEXT_TASK_VIEW:
                path = "Prefabs/UI/SpecialEvent/TimerNextTaskView/TimerNextTaskView";
                break;
            case PREFABS_FEATURES.CONGRATULATION_SPECIAL_EVENT_VIEW:
                path = "Prefabs/UI/SpecialEvent/CongratulationSpecialEventView/CongratulationSpecialEventView";
                break;
            case PREFABS_FEATURES.SPECIAL_EVENT_HEADER_ROW:
                path = "Prefabs/UI/SpecialEvent/SpecialEventView/TableRecords/SpecialEventHeaderRow";
                break;
            case PREFABS_FEATURES.SPECIAL_EVENT_ROW:
                path = "Prefabs/UI/SpecialEvent/SpecialEventView/TableRecords/SpecialEventRow";
                break;
            // WEEKLY_CHEST maps to WeeklyChestView; each of the next three uses a folder named
            // after its asset.
            case PREFABS_FEATURES.WEEKLY_CHEST:
                path = "Prefabs/UI/WeeklyChest/WeeklyChestView";
                break;
            case PREFABS_FEATURES.RANDOM_GIFT_VIEW:
                path = "Prefabs/UI/RandomGiftView/RandomGiftView";
                break;
            case PREFABS_FEATURES.DOWNLOADING_ONE_PICTURE_VIEW:
                path = "Prefabs/UI/DownloadingOnePictureView/DownloadingOnePictureView";
                break;
            case PREFABS_FEATURES.SELECTOR_DIFFICULTY_VIEW:
                path = "Prefabs/UI/SelectorDifficultyView/SelectorDifficultyView";
                break;
            case PREFABS_FEATURES.CASHBACK_MONEY_ANIMATION:
                path = "Prefabs/UI/MoneyAnimation/MoneyCashBackAnimation";
                break;
            // ACHIEVEMENTS_ROW maps to the singular AchievementRow.
            case PREFABS_FEATURES.ACHIEVEMENTS_ROW:
                path = "Prefabs/UI/Achievements/AchievementRow";
                break;
            case PREFABS_FEATURES.ACHIEVEMENTS_VIEW:
                path = "Prefabs/UI/Achievements/AchievementsView";
                break;
            case PREFABS_FEATURES.CALENDAR_ITEM:
                path = "Prefabs/UI/CalendarView/CalendarItem";
                break;
            case PREFABS_FEATURES.CALENDAR_VIEW:
                path = "Prefabs/UI/CalendarView/CalendarView";
                break;
            // The only path outside the Prefabs tree; it is still passed unchanged to
            // Resources.Load like the others.
            case PREFABS_FEATURES.PLANT_GROWING_GAME:
                path = "MiniGames/PlantGrowing/Resources/PlantGrowingGameView";
                break;
            // Reached only by a value outside the declared members. The path stays empty, so
            // nothing is cached, and the indexer in LoadPrefab throws into its catch and returns
            // null.
            default:
                Debug.LogError("Prefab " + feature + " not declared");
                break;
        }

        // Add cannot hit a duplicate key, because AddPrefabToDictionary calls this only after
        // ContainsKey returned false.
        if (!string.IsNullOrEmpty(path))
            PrefabsStorage.Add(feature, path);
    }
}
