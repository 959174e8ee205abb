// NOTE: THIS FILE IS AUTO-GENERATED. DO NOT MODIFY!
// Add this file to source control.

[RewiredActionCategoryAttribute("Common")]
public enum RewiredActionCategory {
	/// <summary>
	/// Its value 5 is the category id that the action attribute below also carries.
	/// </summary>
	UI = 5,
}

[RewiredActionAttribute("UI", "Common", "UI", 5)]
public enum RewiredAction {
	/// <summary>
	/// Each value is the action's id, running 5 through 19 without gaps. Code that stores or
	/// compares these as integers depends on these exact numbers.
	/// </summary>
	UIVertical = 5,
	UIHorizontal = 6,
	UISubmit = 7,
	UICancel = 8,
	OK = 9,
	WSHorizontal = 10,
	WSConfirm = 11,
	WSDecide = 12,
	WSCancel = 13,
	DebugHorizontal = 14,
	DebugDecide = 15,
	DebugCheck = 16,
	ModelHorizontal = 17,
	ModelVertical = 18,
	Ready_Decide = 19,
}

[RewiredLayoutAttribute("Keyboard", 0)]
public enum KeyboardLayout {
	Default = 0,
}

/// <summary>
/// Every keyboard map starts at 78, but one name can carry different ids in different maps. Submit
/// is 81 here and 82 in both button-only maps, so values must not be mixed between these enums.
/// </summary>
[UnityEngine.RangeAttribute(78, 87)]
[RewiredElementAttribute("Keyboard0")]
public enum KeyboardElementMap {
	VerticalNegative = 78,
	HorizontalPositive = 79,
	HorizontalNegative = 80,
	Submit = 81,
	Cancel = 82,
	X1 = 83,
	DebugHorizontalPositive = 84,
	DebugHorizontalNegative = 85,
	Ready_Decide = 86,
}

[UnityEngine.RangeAttribute(78, 91)]
[RewiredElementAttribute("Keyboard<button_only1>")]
public enum Keyboard_ButtonOnly_1ElementMap {
	VerticalNegative = 78,
	VerticalPositive = 79,
	HorizontalPositive = 80,
	HorizontalNegative = 81,
	Submit = 82,
	Cancel = 83,
	X1 = 84,
	DebugHorizontalPositive = 85,
	DebugHorizontalNegative = 86,
	Ready_Decide = 87,
	WSHorizontalPositive = 88,
	WSHorizontalNegative = 89,
	WSConfirm = 90,
	WSCancel = 91,
}

[UnityEngine.RangeAttribute(78, 84)]
[RewiredElementAttribute("Keyboard<button_only2>")]
public enum Keyboard_ButtonOnly_2ElementMap {
	VerticalNegative = 78,
	VerticalPositive = 79,
	HorizontalPositive = 80,
	HorizontalNegative = 81,
	Submit = 82,
	Cancel = 83,
	X1 = 84,
}

[RewiredLayoutAttribute("Generic Controller", 1)]
public enum Generic_controllerLayout {
	Default = 0,
}

[UnityEngine.RangeAttribute(78, 78)]
[RewiredElementAttribute("Generic Controller<primary>")]
public enum Generic_controller_PrimaryElementMap {
	Submit = 78,
}

/// <summary>
/// Each mouse-axis map holds a single element, 50 or 51, and its Range attribute spans just that
/// value.
/// </summary>
[UnityEngine.RangeAttribute(50, 50)]
[RewiredElementAttribute("Keyboard Mouse<x_axis>")]
public enum Keyboard_axis_Mouse_axisElementMap {
	ModelHorizontal = 50,
}

[UnityEngine.RangeAttribute(51, 51)]
[RewiredElementAttribute("Keyboard Mouse<y_axis>")]
public enum Keyboard_axis_Mouse_axisElementMap2 {
	ModelVertical = 51,
}

[RewiredLayoutAttribute("DS4 Controller layout", 1)]
public enum DS4_controller_layoutLayout {
	/// <summary>
	/// The DS4 layout, like the other layouts, has only a Default entry with value 0.
	/// </summary>
	Default = 0,
}
