using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Rewired.UI.ControlMapper {
    /// <summary>
    /// Interface for Selectables
    /// If you derive your own selectable classes from other Selectables, implement this interface
    /// in your class in order for Control Remapper to apply properties to it and customize navigation.
    /// 
    /// Otherwise, implement this interface if you don't use any of the standard controls included 
    /// in this directory.
    /// </summary>
    public interface ICustomSelectable : ICancelHandler {
        /// <summary>
        /// The three disabledHighlighted members match Selectable's sprite-swap, color-tint and
        /// animation-trigger transition modes, one per mode.
        /// </summary>
        Sprite disabledHighlightedSprite { get; set; }
        Color disabledHighlightedColor { get; set; }
        string disabledHighlightedTrigger { get; set; }
        bool autoNavUp { get; set; }
        bool autoNavDown { get; set; }
        bool autoNavLeft { get; set; }
        bool autoNavRight { get; set; }

        event UnityAction CancelEvent;
    }
}
