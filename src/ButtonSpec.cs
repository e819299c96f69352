// The command button record of Telnobex.UI (ElementContent.CommandButton): background, colour, hotkey, icon, label, click action, tooltip.
public sealed record ButtonSpec<TBackground, TColor, THotkey, TIcon, TLabel, TOnClick, TTooltip>(
    TBackground Background, TColor Color, THotkey Hotkey, TIcon Icon, TLabel Label, TOnClick OnClick, TTooltip Tooltip);
