/*
 * Runs the yes/no dialog that asks whether to restore default settings.
 * OnEventDefaultSettingMenuOpen sets the title from a DefaultTextType payload and puts the
 * selection on No. Left and right move between the two answers. Enter or Cancel closes the dialog
 * and sends OnEventDefaultSettingMenuYes or OnEventDefaultSettingMenuNo for the window that opened
 * it. After each OnPropertyViewModelReferenceData notification, views read TitleText, MenuTitle
 * and SelectedMenuIndex from ViewReference.
 */
using UnityEngine;

public class DefaultSettingWindowViewModel : ViewModelBase
{
    #region Private Methods

    Animator windowAnimator;

    #endregion

    #region Property

    protected override bool IsView
    {
        get
        {
            return this.isView;
        }

        set
        {
            // The "IsOpen" animator flag plays the dialog's open or close animation.
            this.WindowAnimator.SetBool( "IsOpen", value );
            this.isView = value;
        }
    }

    Animator WindowAnimator
    {
        get
        {
            if( null == this.windowAnimator )
            {
                this.windowAnimator = this.GetComponent<Animator>();
            }

            return this.windowAnimator;
        }
    }
    #endregion

    #region Unity Event Method
    /// <summary>
    /// Empty override, so the base Start does not run.
    /// </summary>
    protected override void Start()
    {
    }

    protected override void Update()
    {
        base.Update();
    }

    protected override void Open()
    {
        this.IsActive = true;
        this.IsView = true;
        this.IsInput = true;

        // Each opening starts on No, index 1; the setter sends OnEventMoveCursor if the previous
        // selection was Yes.
        ViewReference.SelectedMenuIndex = 1;

        InitializeViewReference();
        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
    }

    protected override void Close()
    {
        this.IsActive = false;
        this.IsView = false;
        this.IsInput = false;
    }

    public override void OnNotify( MenuEvent eventType, object data )
    {
        switch( eventType )
        {
            case MenuEvent.OnEventDefaultSettingMenuOpen:
                // Without a DefaultTextType payload, the title from the previous opening is kept.
                if( data is DefaultTextType )
                {
                    SetTitleText( (DefaultTextType)data );
                }
                Open();
                break;

            case MenuEvent.OnEventDefaultSettingMenuClose:
                Close();
                break;

            case MenuEvent.OnInputDownLeft:
            case MenuEvent.OnInputTriggerLeft:
                {
                    if( this.IsActive && this.IsInput )
                    {
                        // Clamped, not wrapped: pressing left on Yes stays on Yes.
                        ViewReference.SelectedMenuIndex--;

                        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    }
                    break;
                }

            case MenuEvent.OnInputDownRight:
            case MenuEvent.OnInputTriggerRight:
                {
                    if( this.IsActive && this.IsInput )
                    {
                        ViewReference.SelectedMenuIndex++;

                        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    }
                    break;
                }

            case MenuEvent.OnInputDownEnter:
                {
                    if( this.IsActive && this.IsInput )
                    {
                        switch( ViewReference.SelectedMenuIndex )
                        {
                            case 0:
                                // Closed before Yes is sent, so IsActive and IsInput are already
                                // off when listeners react.
                                this.Close();
                                this.Subject.Notify( MenuEvent.OnEventDefaultSettingMenuYes, 0 );
                                this.Subject.Notify( MenuEvent.OnEventEnter, 0 );
                                break;

                            case 1:
                                // Choosing No sends the same answer that Cancel sends.
                                this.Subject.Notify( MenuEvent.OnEventDefaultSettingMenuNo, 0 );
                                this.Subject.Notify( MenuEvent.OnEventCancel, 0 );
                                this.Close();
                                break;
                        }
                    }
                    break;
                }

            case MenuEvent.OnInputDownCancel:
                if( this.IsActive && this.IsInput )
                {
                    // Cancel also answers No.
                    this.Subject.Notify( MenuEvent.OnEventDefaultSettingMenuNo, 0 );
                    this.Close();
                    this.Subject.Notify( MenuEvent.OnEventCancel, 0 );
                }
                break;


            default:
                break;
        }
    }
    #endregion

    #region Methods
    protected override void Initialize()
    {
        this.IsActive = false;
        this.IsView = false;
        this.IsInput = false;

        InitializeViewReference();
    }

    void InitializeViewReference()
    {
        // Labels for the two entries, indexed by DefaultSettingMenu YES and NO.
        ViewReference.MenuTitle[ 0 ] = GetText( "DefaultSettingWindow/Yes" );
        ViewReference.MenuTitle[ 1 ] = GetText( "DefaultSettingWindow/No" );
    }

    /// <summary>
    /// SaveData picks the save-data caption; Normal and any other value use the default-settings
    /// title.
    /// </summary>
    void SetTitleText( DefaultTextType type )
    {
        switch(type)
        {
            case DefaultTextType.Normal:
                ViewReference.TitleText = GetText("DefaultSettingWindow/TitleText");
                break;

            case DefaultTextType.SaveData:
                ViewReference.TitleText = GetText( "DefaultSettingWindow/SaveText" );
                break;

            default:
                ViewReference.TitleText = GetText("DefaultSettingWindow/TitleText");
                break;
        }

    }
    #endregion

    #region ReferenceData

    #region ViewReference
    ViewReferenceData viewReference;


    public ViewReferenceData ViewReference
    {
        get
        {
            if( this.viewReference == null )
            {
                this.viewReference = new ViewReferenceData( this );
            }

            return this.viewReference;
        }
    }

    public class ViewReferenceData
    {
        /// <summary>
        /// YES and NO match SelectedMenuIndex 0 and 1 and the two MenuTitle slots; Total equals the
        /// number of answers.
        /// </summary>
        public enum DefaultSettingMenu
        {
            YES,
            NO,
            Total,
        }

        private DefaultSettingWindowViewModel Parent;
        public string TitleText;

        int selectedMenuIndex = 0;
        public int SelectedMenuIndex
        {
            get { return this.selectedMenuIndex; }
            set
            {
                if( value < 0 )
                {
                    value = 0;
                }

                // The range is 0..1 with no wrap-around: any negative value becomes 0 and any
                // value of 2 or more becomes 1.
                if( 2 <= value )
                {
                    value = 1;
                }

                // OnEventMoveCursor is sent only when the value actually changes, so pressing left
                // on Yes sends nothing.
                if( this.selectedMenuIndex != value )
                {
                    Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
                }

                this.selectedMenuIndex = value;
            }
        }

        /// <summary>
        /// Filled by InitializeViewReference on Initialize and on every Open.
        /// </summary>
        public string[] MenuTitle = new string[ 2 ];

        private ViewReferenceData() { }

        public ViewReferenceData( DefaultSettingWindowViewModel parent )
        {
            this.Parent = parent;
        }
    }
    #endregion
    #endregion
}
