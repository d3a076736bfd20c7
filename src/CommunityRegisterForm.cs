/*
 * Edits the player's name, email and chosen avatar. Init fills the inputs from the saved
 * PlayerInfo, builds 20 avatar items in a wrapping grid with a center-on-child, and wires input
 * and arrow handlers; Dispose clears the handlers and destroys the items. Reposition waits for the
 * end of the frame, optionally resorts the grid, initializes the carousel once, and centers the
 * saved avatar. SaveAccountInfo requires both fields to be non-empty, then writes them and the
 * centered avatar's number into PlayerInfo, saves it and sends the profile. isAccountFull records
 * whether both name and email hold real values.
 */
using Carosel;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Shared.Engine.UI;
using Assets.Scripts.Shared.Socialization;
using UnityEngine;

public class CommunityRegisterForm : MonoBehaviour
{
    public GameObject userNameRequiredField;
    public UIInput userNameInputField;

    public GameObject emailNameRequiredField;
    public UIInput emailInputField;
        
    public UIGrid gridAvatars;
        
    private List<Avatar> _listSelectorAvatar;
    private UICenterOnChild _centeredAvatar;

    public UICarosel carosel;

    public UILabel labelID;
    
    public GameObject borderActiveEmail;
    public GameObject borderActiveName;

    public GameObject btnLeftArrow;
    public GameObject btnRightArrow;
        
    /// <summary>
    /// True only when both name and email are set; written by SetAccountInfo and by a successful
    /// SaveAccountInfo.
    /// </summary>
    [HideInInspector] public bool isAccountFull;

    public void Init()
    {
        gameObject.SetActive(true);
        _centeredAvatar = gridAvatars.GetComponent<UICenterOnChild>();
        SetAccountInfo();
        SetSelectorAvatar();
        // Reposition starts a coroutine, which Unity refuses on an inactive object; the other
        // branch does the grid and carousel setup directly.
        if (gameObject.activeSelf)
        {
            Reposition(true);
        }
        else
        {
            updateGrid();
            carosel.Init();
        }
        // These Add calls append one delegate per Init; Dispose clears all four lists.
        userNameInputField.onChange.Add(new EventDelegate(OnNameChange));
        emailInputField.onChange.Add(new EventDelegate(OnEmailChange));
        userNameInputField.onSubmit.Add(new EventDelegate(OnNameSubmit));
        emailInputField.onSubmit.Add(new EventDelegate(OnEmailSubmit));

        // Assigning with = replaces any earlier arrow handler instead of stacking it.
        UIEventListener.Get(btnLeftArrow).onClick = OnLeftArrowClick;
        UIEventListener.Get(btnRightArrow).onClick = OnRightArrowClick;
    }

    public void Open()
    {
        gameObject.SetActive(true);
        Reposition(false);
    }

    public void Close()
    {
        gameObject.SetActive(false);
    }

    private void SetAccountInfo()
    {
        labelID.text =  info.ShortID ;
        string username = info.UserName;
        string email = info.Email;
        // A stored value counts only when it is non-empty and differs from the input's placeholder
        // text, so a name equal to the default text leaves the field empty.
        bool isUN = isNeedSave(username, userNameInputField.defaultText);
        bool isE = isNeedSave(email, emailInputField.defaultText);
        if (isUN)
        {
            userNameInputField.value = username;
        }
        if (isE)
        {
            emailInputField.value = email;
        }
        isAccountFull = isUN && isE;

    }

    public bool SaveAccountInfo()
    {
        // Checking isFieldSet also shows the required marker for each empty field before returning
        // false.
        if (!isFieldSet)
        {
            return false;
        }
        info.UserName = userNameInputField.value;
        info.Email = emailInputField.value;
        // When no avatar is centered, the previously saved InternalAvatar is kept.
        if (_centeredAvatar.centeredObject != null)
        {
            info.InternalAvatar = _centeredAvatar.centeredObject.GetComponent<Avatar>().Number;
        }
        // Avatar always ends up equal to InternalAvatar after a save.
        info.Avatar = info.InternalAvatar;
        info.SavePlayerInfo();
        isAccountFull = true;
        MyProfileManager.Instance.SendProfile(null);
        return true;
    }

    private bool isNeedSave(string text, string defaultText)
    {
        return !string.IsNullOrEmpty(text)
               && !text.Equals(defaultText);
    }

    private void SetSelectorAvatar()
    {
        _listSelectorAvatar = new List<Avatar>();
        // Creates 20 avatar items, each initialized with its index as a string.
        for (int i = 0; i < 20; i++)
        {
            var am = NGUITools.AddChild(gridAvatars.gameObject, PrefabsManager.LoadPrefab(PrefabsManager.PREFABS_FEATURES.AVATAR));
            var behaviour = am.GetComponent<Avatar>();
            behaviour.Init(i.ToString());
            _listSelectorAvatar.Add(behaviour);
        }
    }

    public void Reposition(bool isUpdateGrid)
    {
        StartCoroutine(reposition(isUpdateGrid));
    }

    private IEnumerator reposition(bool isUpdateGrid)
    {
        yield return new WaitForEndOfFrame();
        if (isUpdateGrid)
        {
            updateGrid();
        }
        if (!carosel.isInit)
        {
            carosel.Init();
        }
        // Find returns null when no item matches the saved avatar, and CenteredAvatar then leaves
        // the grid where it is.
        var avatar = _listSelectorAvatar.Find(item => item.Number == info.InternalAvatar);
        CenteredAvatar(avatar);
    }

    public void Dispose()
    {
        userNameInputField.onChange.Clear();
        emailInputField.onChange.Clear();
        userNameInputField.onSubmit.Clear();
        emailInputField.onSubmit.Clear();
        while (gridAvatars.transform.childCount > 0)
        {
            NGUITools.Destroy(gridAvatars.transform.GetChild(0).gameObject);
        }
        carosel.Dispose();
        UIEventListener.Get(btnLeftArrow).onClick = null;
        UIEventListener.Get(btnRightArrow).onClick = null;
    }

    private void updateGrid()
    {
        // The wrap content is re-sorted before the grid repositions so the children's order
        // matches the scroll position.
        gridAvatars.GetComponent<UIWrapContent>().SortBasedOnScrollMovement();
        gridAvatars.Reposition();
    }

    /// <summary>
    /// Read live on every access, so it always reflects the current profile's player.
    /// </summary>
    private PlayerInfo info
    {
        get { return MyProfileManager.Instance.Profile.player; }
    }

        private void OnEmailChange()
        {
            emailNameRequiredField.SetActive(false);
            // Any edit hides the required marker; the highlight border shows only while the field
            // holds text.
            borderActiveEmail.SetActive(!string.IsNullOrEmpty(emailInputField.value));
        }

        private void OnNameChange()
        {
            userNameRequiredField.SetActive(false);
            borderActiveName.SetActive(!string.IsNullOrEmpty(userNameInputField.value));
        }
    private void OnNameSubmit()
    {
        borderActiveName.SetActive(false);
    }

    private void OnEmailSubmit()
    {
        borderActiveEmail.SetActive(false);
    }




    /// <summary>
    /// This getter has side effects: it toggles both required markers every time it is read.
    /// </summary>
    private bool isFieldSet
    {
        get
        {
            var isUN = !string.IsNullOrEmpty(userNameInputField.value);
            var isE = !string.IsNullOrEmpty(emailInputField.value);
            userNameRequiredField.SetActive(!isUN);
            emailNameRequiredField.SetActive(!isE);
            return isUN && isE;
        }
    }

        private void OnLeftArrowClick(GameObject sender)
        {
            ChangePositionScroll(-1);
        }

        private void OnRightArrowClick(GameObject sender)
        {
            ChangePositionScroll(1);
        }
        private void ChangePositionScroll(int diff)
        {
            // Requires a centered object; with none, centeredObject is null and this line throws.
            var index = _centeredAvatar.centeredObject.transform.GetSiblingIndex();
            index += diff;
            // Wraps around the 20 items: index 0 with diff -1 becomes 19, and index 19 with diff
            // +1 becomes 0.
            if (index < 0)
            {
                index = _listSelectorAvatar.Count - 1;
            }
            if (index > _listSelectorAvatar.Count - 1)
            {
                index = 0;
            }
            // Matches on sibling index rather than list position because the wrap content reorders
            // the children, so sibling order is the on-screen order.
            var avatar = _listSelectorAvatar.Find(item => item.transform.GetSiblingIndex() == index);
            CenteredAvatar(avatar);
        }
    
        private void CenteredAvatar(Avatar centerAvatar)
        {
            if (centerAvatar != null)
            {
                // Recenter runs before CenterOn so the centering starts from the current layout.
                _centeredAvatar.Recenter();
                _centeredAvatar.CenterOn(centerAvatar.transform);
            }
        }
}
