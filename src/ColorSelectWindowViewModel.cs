/*
 * Runs the color selection window. It builds two pallets of colors, clones one swatch per color
 * into each pallet panel during Initialize, and turns menu input events into changes of the
 * selection stored in ViewReference. After each change it sends OnPropertyViewModelReferenceData,
 * so every view bound to this view model redraws from ViewReference. Enter writes the picked color
 * to both ViewReference and the model object; on the default entry it instead hands input to the
 * default-settings dialog, whose Yes or No event returns control here. Cancel closes the window
 * and, depending on MenuMode, reopens the equipment place screen.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

public class ColorSelectWindowViewModel : ViewModelBase
{
    #region Private Methods
    /// <summary>
    /// One entry per pallet. Awake replaces whatever was serialized with the two lists built in
    /// code, and pallet panel i takes its colors from entry i.
    /// </summary>
    [SerializeField]
    List<ColorValue> ColorList;

    /// <summary>
    /// Pallet panel roots, one per color pallet. Their count also fixes where the default entry
    /// sits: at a SelectedPalletIndex equal to this count.
    /// </summary>
    [SerializeField]
    List<GameObject> ColorPalletPanelPrototype;

    Animator windowAnimator;

    #endregion

    #region Property
    /// <summary>
    /// Taken from pallet 0 only, so every pallet must hold at least this many colors; both lists
    /// built in Awake hold 12.
    /// </summary>
    public int ColorTotal
    {
        get { return this.ColorList[ 0 ].Colors.Count; }
    }
    protected override bool IsView
    {
        get
        {
            return this.isView;
        }

        set
        {
            // The "IsOpen" animator flag plays the window's open or close animation.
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
    protected override void Awake()
    {
        this.ColorList = new List<ColorValue>();

        // Pallet 0 feeds Color01 and pallet 1 feeds Color02 on Enter, so the order of these lists
        // decides which color slot each pallet edits.
        this.ColorList.Add( new ColorValue( new List<Color>()
        {
            new Color(  0.03529412f, 0.31764707f, 0.5058824f, 1),       //     9/(0xFF)     81/0xFF  129/0xFF
            new Color(  0.62352943f, 0.20392157f,  0.05490196f, 1),     //     159/(0xFF)   52/0xFF  14/0xFF
            new Color(  0.92156863f,  0f,  0f, 1),                      //     235/(0xFF)   0/0xFF    0/0xFF
            new Color(  0.8156863f, 0.6f, 0.2509804f, 1),               //     208/(0xFF)   153/0xFF    64/0xFF
            new Color(  0.23921569f, 0.4509804f, 0.09019608f, 1),       //     61/(0xFF)   115/0xFF    23/0xFF// 3D7317
            new Color(  0.4862745f,  0.6039216f, 0.6039216f, 1),        //     124/(0xFF)   154/0xFF  154/0xFF
            new Color(  0.21176471f, 0.28235295f, 0.6156863f, 1),       //     54/(0xFF)  72/0xFF 157/0xFF
            new Color(  0.58431375f, 0.34901962f, 0.7294118f, 1),       //    149/(0xFF)  89/0xFF 186/0xFF
            new Color(  0.75686276f,  0.28627452f, 0.69803923f, 1),     //    193/(0xFF)  73/0xFF 178/0xFF
            new Color(  0.8039216f,  0.42745098f,  0.5921569f, 1),      //     205/(0xFF)   109/0xFF  151/0xFF
            new Color(  0.2901961f,  0.2901961f,  0.2901961f, 1),       //     74/(0xFF)   74/0xFF   74/0xFF
            new Color(  0.7647059f,  0.7647059f,  0.7647059f, 1),       //    195/(0xFF)   195/0xFF  195/0xFF
        } ));

        this.ColorList.Add( new ColorValue( new List<Color>()
        {
            new Color(  0.6745098f, 0.6745098f, 0.7294118f, 1),        //    172/(0xFF)   172/0xFF  186/0xFF//AC ACBA
            new Color(  0.6509804f, 0.17254902f,0.17254902f, 1),       //    166/(0xFF)   44/0xFF  44/0xFF
            new Color(  0.2f, 0.2f, 0.2f, 1),                          //    51/(0xFF)   51/0xFF   51/0xFF
            new Color(  0.79607844f, 0.57254905f, 0.13333334f, 1),     //    203/(0xFF)   146/0xFF  34/0xFF
            new Color(  0.34509805f, 0.6509804f, 0.2784314f, 1),       //    88/(0xFF)  166/0xFF   71/0xFF
            new Color(  0.28627452f,  0.6392157f,  0.63529414f, 1),    //    73/(0xFF)   163/0xFF  162/0xFF
            new Color(  0.3647059f,  0.37254903f,  0.69803923f, 1),    //    93/(0xFF)   95/0xFF   178/0xFF
            new Color(  0.47058824f,  0.29803923f,  0.65882355f, 1),   //    120/(0xFF)   76/0xFF  168/0xFF
            new Color(  0.63529414f,  0.2627451f,  0.62352943f, 1),    //    162/(0xFF)    67/0xFF  159/0xFF 
            new Color(  0.95686275f,  0.36862746f,  0.45490196f, 1),   //    244/(0xFF)    94/0xFF  116/0xFF
            new Color(  0.14117648f,  0.14117648f,  0.14117648f, 1),   //    36/(0xFF)    36/0xFF   36/0xFF
            new Color(  0.9098039f,  0.9098039f,  0.9098039f, 1),      //    232/(0xFF)    232/0xFF  232/0xFF
        } ));

        base.Awake();
    }

    /// <summary>
    /// Empty override, so the base class Start does not run for this view model.
    /// </summary>
    protected override void Start()
    {
    }

    protected override void Update()
    {
        base.Update();
    }
    #endregion

    #region Menu Event Method

    protected override void Open()
    {
        this.IsActive = true;
        this.IsView = true;
        this.IsInput = true;

        // Reloads Color01, Color02 and the captions from the model before the views are told to
        // redraw.
        InitializeViewReference();
        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
        // Pushes the footer title; Close pops it again.
        this.Subject.Notify( MenuEvent.OnEventFooterPanelPushTitle, GetText("FooterPanel/WeponSelect/ColorSelect"));
    }

    protected override void Close()
    {
        this.IsActive = false;
        this.IsView = false;
        this.IsInput = false;

        this.Subject.Notify( MenuEvent.OnEventFooterPanelPopTitle,  0);
    }

    public override void OnNotify( MenuEvent eventType, object data )
    {
        switch( eventType )
        {
            case MenuEvent.OnPropertyModelReferenceData:
                {
                    // モデルオブジェクトの参照データが更新されたなら
                    InitializeViewReference();

                    // ビューモデルリフレクトのViewに通知
                    this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    break;
                }

            case MenuEvent.OnEventColorSelectOpen:
                {
                    Open();

                    // Without a SourceType payload the previous MenuMode is kept, and MenuMode
                    // decides where Cancel returns.
                    if( data is SourceType )
                    {
                        ViewReference.MenuMode = (SourceType)data;
                    }

                    // This second notification is needed because Open already redrew the views
                    // before MenuMode was set.
                    this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    break;
                }

            case MenuEvent.OnEventColorSelectClose:
                {
                    Close();
                    break;
                }

            case MenuEvent.OnInputDownUp:
            case MenuEvent.OnInputTriggerUp:
                {
                    if( IsActive && IsInput )
                    {
                        // The setter wraps the value: from 0 it goes to PalletPanelCount, the
                        // default entry.
                        ViewReference.SelectedPalletIndex--;

                        // Puts the cursor on the pallet's current color. On the default entry
                        // NowColorIndex returns -1, which the SelectedIndex setter turns into
                        // ColorTotal - 1.
                        ViewReference.SelectedIndex = NowColorIndex(ViewReference.SelectedPalletIndex);

                        // ビューモデルリフレクトのViewに通知
                        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    }
                    break;
                }

            case MenuEvent.OnInputDownDown:
            case MenuEvent.OnInputTriggerDown:
                {
                    if( IsActive && IsInput )
                    {
                        // From PalletPanelCount it wraps back to 0.
                        ViewReference.SelectedPalletIndex++;

                        ViewReference.SelectedIndex = NowColorIndex( ViewReference.SelectedPalletIndex );

                        // ビューモデルリフレクトのViewに通知
                        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    }
                    break;
                }

            case MenuEvent.OnInputDownLeft:
            case MenuEvent.OnInputTriggerLeft:
                {
                    if( IsActive && IsInput )
                    {
                        // On the default entry, left and right change nothing but still trigger a
                        // redraw.
                        if( 0 <= ViewReference.SelectedPalletIndex
                            && ViewReference.SelectedPalletIndex < this.ColorPalletPanelPrototype.Count ) // カーソルが色パネル上に来た時のみ
                        {
                            // Wraps inside the pallet: with 12 colors, 0 becomes 11.
                            ViewReference.SelectedIndex--;
                        }

                        // ビューモデルリフレクトのViewに通知
                        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    }
                    break;
                }

            case MenuEvent.OnInputDownRight:
            case MenuEvent.OnInputTriggerRight:
                {
                    if( IsActive && IsInput )
                    {
                        if( IsActive && IsInput  &&
                                0 <= ViewReference.SelectedPalletIndex && ViewReference.SelectedPalletIndex < this.ColorPalletPanelPrototype.Count ) // カーソルが色パネル上に来た時のみ
                        {
                            // With 12 colors, 11 wraps to 0.
                            ViewReference.SelectedIndex++;
                        }

                        // ビューモデルリフレクトのViewに通知
                        this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                    }
                    break;
                }

            case MenuEvent.OnInputDownEnter:
                {
                    if( IsActive && IsInput )
                    {
                        // Pallet 0 sets Color01, pallet 1 sets Color02, and 2 is the default
                        // entry. That last case lines up with PalletPanelCount only when there are
                        // two pallet panels.
                        switch( ViewReference.SelectedPalletIndex )
                        {
                            // 下色選択入力が入ったとき
                            case 0:
                                {
                                    // The setter keeps SelectedIndex within 0..ColorTotal - 1, so
                                    // this lookup stays inside the pallet as long as the pallet
                                    // holds ColorTotal colors.
                                    ViewReference.Color01 = ColorList[ ViewReference.SelectedPalletIndex ].Colors[ ViewReference.SelectedIndex ];
                                    // Also written to the model's reference, which
                                    // InitializeViewReference reloads from on the next Open, so
                                    // the choice outlasts this ViewReference.
                                    this.ModelObject.ViewModelReference.Color01 = ViewReference.Color01;
                                    this.Subject.Notify( MenuEvent.OnEventFooterPanelPushTitle, GetText("FooterPanel/WeponSelect/ColorSelect"));
                                    this.Subject.Notify( MenuEvent.OnEventEnter, (object)0 );
                                    break;
                                }

                            // 上色選択入力が入ったとき
                            case 1:
                                {
                                    ViewReference.Color02 = ColorList[ ViewReference.SelectedPalletIndex ].Colors[ ViewReference.SelectedIndex ];
                                    this.ModelObject.ViewModelReference.Color02 = ViewReference.Color02;
                                    this.Subject.Notify( MenuEvent.OnEventFooterPanelPushTitle, GetText("FooterPanel/WeponSelect/ColorSelect"));
                                    this.Subject.Notify( MenuEvent.OnEventEnter, (object)0 );
                                    break;
                                }

                            // デフォルト選択入力が入ったとき
                            case 2:
                                {
                                    // Input stays off from here until the dialog answers with
                                    // OnEventDefaultSettingMenuYes or OnEventDefaultSettingMenuNo.
                                    IsActive = false;
                                    IsInput = false;
                                    // Turns off the default panel's effect while the dialog is
                                    // open.
                                    ViewReference.IsDefaultCursorActive = false;
                                    this.Subject.Notify( MenuEvent.OnEventFooterPanelPushTitle, GetText("FooterPanel/GameSetting"));
                                    this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                                    // DefaultTextType.Normal makes the dialog show its
                                    // "DefaultSettingWindow/TitleText" caption.
                                    this.Subject.Notify( MenuEvent.OnEventDefaultSettingMenuOpen, DefaultTextType.Normal );
                                    this.Subject.Notify( MenuEvent.OnEventEnter, (object)0 );

                                    break;
                                }
                            default:
                                break;
                        }
                    }
                    break;
                }

            case MenuEvent.OnInputDownCancel:
                {
                    if( IsActive && IsInput )
                    {
                        // Close runs first and pops the footer title before the equipment place
                        // screen is asked to open.
                        Close();

                        switch( ViewReference.MenuMode )
                        {
                            // Default mode reopens the screen with payload 0 and Quest mode passes
                            // SourceType.Quest along; any other mode reopens nothing.
                            case SourceType.Default:
                                this.Subject.Notify( MenuEvent.OnEventEquipmentPlaceOpen, 0 );
                                break;

                            case SourceType.Quest:
                                this.Subject.Notify( MenuEvent.OnEventEquipmentPlaceOpen, SourceType.Quest );
                                break;

                            default:
                                break;
                        }

                        this.Subject.Notify( MenuEvent.OnEventCancel, 0 );
                    }
                    break;
                }

            case MenuEvent.OnEventDefaultSettingMenuYes:
                // Handled only while this window is shown; otherwise a Yes from the dialog has no
                // effect here.
                if( IsView )
                {
                    this.ModelObject.SetDefaultColor();

                    IsActive = true;
                    IsInput = true;

                    ViewReference.IsDefaultCursorActive = true;
                    // These are the first entries of pallet 0 and pallet 1, so after a reset
                    // NowColorIndex finds index 0 for both pallets.
                    ViewReference.Color01 = new Color( 0.03529412f, 0.31764707f, 0.5058824f, 1 );
                    ViewReference.Color02 = new Color( 0.6745098f, 0.6745098f, 0.7294118f, 1 );
                    // Pops the "FooterPanel/GameSetting" title that was pushed when the dialog
                    // opened.
                    this.Subject.Notify( MenuEvent.OnEventFooterPanelPopTitle, 0 );
                    this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                }
                break;

            case MenuEvent.OnEventDefaultSettingMenuNo:
                if( IsView )
                {
                    IsActive = true;
                    IsInput = true;
                    ViewReference.IsDefaultCursorActive = true;
                    // Pops the title pushed when the dialog opened. The Yes branch pops it
                    // as well.
                    this.Subject.Notify( MenuEvent.OnEventFooterPanelPopTitle, 0 );
                    this.Subject.Notify( MenuEvent.OnPropertyViewModelReferenceData, 0 );
                }
                break;
            default:
                break;
        }
    }
    #endregion

    #region Private Methods

    [System.Serializable]
    class ColorValue
    {
        /// <summary>
        /// The constructor replaces this default list by storing the given list itself.
        /// </summary>
        public List<Color> Colors = new List<Color>();

        public ColorValue( List<Color> list )
        {
            this.Colors = list;
        }
    }

    #endregion

    #region Methods
    /// <summary>
    /// Resets the flags, then clones each pallet panel's "ColorPalettePanel/ColorPanelProtoType"
    /// child ColorTotal times through MenuManagerBase.Clone. Each clone's "ColorPanel" child is
    /// tagged with its pallet and color index and painted with that color; ColorPanelView later
    /// uses those indices to match itself against the selection. The prototype is then hidden, so
    /// only the clones show.
    /// </summary>
    protected override void Initialize()
    {
        IsActive = false;
        IsView = false;
        IsInput = false;

        int palletIndex = 0;

        foreach( GameObject palletList in this.ColorPalletPanelPrototype )
        {
            var prototype = palletList.gameObject.transform.Find( "ColorPalettePanel/ColorPanelProtoType" ).gameObject;

            // 新しく生成したオブジェクト
            for( int colorIndex = 0; colorIndex < this.ColorTotal; colorIndex++ )
            {
                var obj = MenuManagerBase.Clone( prototype );

                obj.gameObject.transform.Find( "ColorPanel" ).GetComponent<ColorPanelView>().PalletIndex = palletIndex;
                obj.gameObject.transform.Find( "ColorPanel" ).GetComponent<ColorPanelView>().Index = colorIndex;
                // Requires ColorList to have an entry for every pallet panel, each holding at
                // least ColorTotal colors.
                obj.gameObject.transform.Find( "ColorPanel" ).GetComponent<Image>().color = ColorList[ palletIndex ].Colors[ colorIndex ];
            }

            prototype.SetActive( false );

            // Counted alongside the foreach, so ColorList entries and pallet panels are paired by
            // position.
            palletIndex++;
        }

        InitializeViewReference();
    }

    // 指定されたパレット固有の現在のカラーは何番目か。
    int NowColorIndex( int pallet )
    {
        Color nowColor = new Color();

        switch( pallet )
        {
            case 0:
                nowColor = this.ViewReference.Color01;
                break;

            case 1:
                nowColor = this.ViewReference.Color02;
                break;

            default:
                // Pallets other than 0 and 1, including the default entry, have no current color.
                return -1;
        }

        // Uses an exact Color.Equals match, so a stored color that differs even slightly from
        // every pallet entry yields -1.
        for( int i = 0; i < this.ColorList[ pallet ].Colors.Count; i++ )
        {
            if( this.ColorList[ pallet ].Colors[ i ].Equals( nowColor ) )
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Loads the chosen colors from the model, turns the default panel effect back on and refreshes
    /// all captions. Initialize, Open and model update notifications each call it.
    /// </summary>
    void InitializeViewReference()
    {
        ViewReference.Color01 = this.ModelObject.ViewModelReference.Color01;
        ViewReference.Color02 = this.ModelObject.ViewModelReference.Color02;

        ViewReference.IsDefaultCursorActive = true;
        ViewReference.IsCursorViewIntialize = true;
        ViewReference.ActionText[ 0 ] = GetText( "ColorSelect/Color1Select" );
        ViewReference.ActionText[ 1 ] = GetText( "ColorSelect/Color2Select" );
        ViewReference.NowColorText = GetText("ColorSelect/NowColor");
        ViewReference.DefaultText = GetText("ColorSelect/ColorDefault");
    }

    #endregion

    #region ReferenceData

    #region ViewReference
    /// <summary>
    /// Created lazily with a back reference to this view model, so the setters can reach its
    /// Subject and pallet count.
    /// </summary>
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
        /// Source of the pallet count, ColorTotal and the Subject that the setters use.
        /// </summary>
        private readonly ColorSelectWindowViewModel Parent;

        public int PalletPanelCount
        {
            get
            {
                return this.Parent.ColorPalletPanelPrototype.Count();
            }
        }

        public int ColorTotal
        {
            get
            {
                return Parent.ColorTotal;
            }
        }

        /// <summary>
        /// Stays at the enum's zero value until OnEventColorSelectOpen passes a SourceType.
        /// </summary>
        SourceType menuMode = 0;

        public SourceType MenuMode
        {
            get { return menuMode; }
            set { menuMode = value; }
        }

        int selectedPalletIndex = 0;
        public int SelectedPalletIndex
        {
            get { return this.selectedPalletIndex; }
            set
            {
                // The range is 0..Count inclusive, where Count is the default entry. Any negative
                // value becomes Count and any value above Count becomes 0; with two pallets, -1
                // becomes 2 and 3 becomes 0.
                if( value < 0 )
                {
                    value = this.Parent.ColorPalletPanelPrototype.Count;
                }


                if( this.Parent.ColorPalletPanelPrototype.Count + 1 <= value )
                {
                    value = 0;
                }

                // OnEventMoveCursor is sent only when the value really changes.
                if( this.selectedPalletIndex != value )
                {
                    Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
                }

                this.selectedPalletIndex = value;
            }
        }


        int selectedIndex = 0;
        public int SelectedIndex
        {
            get { return this.selectedIndex; }
            set
            {
                // Wraps within 0..ColorTotal - 1: with 12 colors, any negative value becomes 11
                // and any value of 12 or more becomes 0.
                if( value < 0 )
                {
                    value = this.Parent.ColorTotal - 1;
                }

                if( this.Parent.ColorTotal <= value )
                {
                    value = 0;
                }

                if( this.selectedIndex != value )
                {
                    Parent.Subject.Notify( MenuEvent.OnEventMoveCursor, 0 );
                }

                this.selectedIndex = value;
            }
        }



        /// <summary> 上色 </summary>
        Color color01 = new Color();
        /// <summary> 下色 </summary>
        Color color02 = new Color();

        public Color Color01
        {
            get { return this.color01; }
            set { this.color01 = value; }
        }

        public Color Color02
        {
            get { return this.color02; }
            set { this.color02 = value; }
        }

        /// <summary>
        /// Drives the effect on the default panel; it is cleared while the default-settings dialog
        /// is open.
        /// </summary>
        public bool IsDefaultCursorActive
        { get; set; }

        public bool IsCursorViewIntialize
        { get; set; }

        string nowColorText;

        public string NowColorText
        {
            get
            {
                // Returns an empty string instead of null before the text is loaded.
                if( null == this.nowColorText )
                {
                    this.nowColorText = string.Empty;
                }
                return this.nowColorText;
            }
            set
            {
                this.nowColorText = value;
            }
        }

        string[] actionText;
        public string[] ActionText
        {
            get
            {
                if( null == this.actionText )
                {
                    // Two slots, one per color, both filled by InitializeViewReference.
                    this.actionText = new string[ 2 ];
                }
                return this.actionText;
            }
        }
        public string DefaultText = string.Empty;

        /// <summary>
        /// Private, so every instance is built with a Parent.
        /// </summary>
        private ViewReferenceData() { }

        public ViewReferenceData( ColorSelectWindowViewModel parent )
        {
            this.Parent = parent;
        }
    }
    #endregion

    #endregion
}
