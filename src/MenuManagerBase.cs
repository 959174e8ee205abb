/*
 * Common base for menu components built on a subscribe-and-notify scheme. Each menu owns a
 * SubjectComponent, and ObserverList names the menus whose Subject this one listens to. In Awake a
 * menu subscribes its OnNotify to those menus. It then enrolls itself in the ObserverList of the
 * MenuSoundManager and NpEventManager found on the "MenuRoot" object, runs the subclass Initialize
 * and marks itself initialized. OnEnable subscribes again and OnDisable unsubscribes. IsInput adds
 * a short input delay that Update counts down.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class MenuManagerBase : MonoBehaviour, IObserver
{
    [SerializeField]
    private List<MenuManagerBase> observerList;
    public List<MenuManagerBase> ObserverList
    {
        set
        {
            observerList = value;
        }
        get
        {
            if (null == observerList)
            {
                observerList = new List<MenuManagerBase>();
            }
            return observerList;
        }
    }
    [SerializeField]private int WaitFrame = 5;
	private int WaitCount = 0;

	private bool isInput = false;

	protected bool isView = false;
	protected SubjectComponent Subject = new SubjectComponent();

	private bool isInitialize = false;

	protected abstract bool IsView { set; get; }
	protected bool IsActive { set; get; }
	/// <summary>
	/// Setting restarts the countdown, and reading yields false until Update has brought WaitCount
	/// down to 0. With WaitFrame 5, the stored value reads back after five Update calls.
	/// </summary>
	protected bool IsInput
	{
		set
		{
			WaitCount = WaitFrame;
			isInput = value;
		}
		get
		{
			if (WaitCount <= 0)
			{
				return isInput;
			}
			return false;
		}
	}
	protected bool IsInitialize {
		set { isInitialize = value; }
		get { return isInitialize; }
	}
	protected abstract void Initialize();
	protected abstract void Open();
	protected abstract void Close();
	public abstract void OnNotify(MenuEvent eventType, object data);

	private void SetSoundObserver()
	{
		// Skipped for the sound manager itself, so it never subscribes to its own Subject.
		if (this is MenuSoundManager)
		{
			return;
		}
		GameObject root = GameObject.Find("MenuRoot");
		if (null != root)
		{
			MenuSoundManager menuSound = root.GetComponent<MenuSoundManager>();
			if (null != menuSound)
			{
				menuSound.ObserverList.Add(this);
			}
		}
	}
	private void SetNpEventObserver()
	{
		if (this is NpEventManager)
		{
			return;
		}
		GameObject root = GameObject.Find("MenuRoot");
		if (null != root)
		{
			NpEventManager menuSound = root.GetComponent<NpEventManager>();
			if (null != menuSound)
			{
				menuSound.ObserverList.Add(this);
			}
		}
	}

	protected virtual void Start()
	{
	}
	protected virtual void Awake()
	{
		SetObserver();
		// These registrations must happen in Awake, because MenuSoundManager and NpEventManager
		// subscribe in their Start by reading the ObserverList filled here.
		SetSoundObserver();
		SetNpEventObserver();
		Initialize();
		IsInitialize = true;
	}
	protected virtual void OnDisable()
	{
		RemoveObserver();
	}
	protected virtual void OnEnable()
	{
		SetObserver();
	}
	protected virtual void Update()
	{
		WaitCount--;
		if (WaitCount < 0)
		{
			WaitCount = 0;
		}
	}
	public static GameObject Clone(GameObject go)
	{
		GameObject cloneGo = Instantiate(go) as GameObject;
		cloneGo.transform.SetParent(go.transform.parent, false);
		return cloneGo;
	}
	protected void SetObserver()
	{
		foreach (MenuManagerBase menu in ObserverList)
		{
			menu.Subject.AddObserver(new ObserverList(OnNotify));
		}
	}
	protected void RemoveObserver()
	{
		foreach (MenuManagerBase menu in ObserverList)
		{
			menu.Subject.RemoveObserver(new ObserverList(OnNotify));
		}
	}
}
