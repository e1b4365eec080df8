/*
 * Builds the alarm panel's online UI in one constructor, filling the inherited main page and
 * settings element lists and then wrapping itself in an LCMainUI. Before any element is built, it
 * sets and commits two visibility values on the driver, derived from whether the settings name an
 * area. Each element's Visible holds either the literal "true" or a UITags name, and so do several
 * titles, lines and values. Those elements follow driver properties rather than fixed text. The
 * number of area buttons and activity lines is fixed here by the sizes of the lists passed in.
 */
using System.Collections.Generic;
using LC;
using WelvoLio;
using WelvoLio.UiDefinitions;

namespace VELRAZO
{
    /// <summary>
    /// UI of the alarm panel driver while the panel is online: connection and area state, the areas,
    /// the arm and disarm buttons, the keypad, the activity messages and the settings.
    /// </summary>
    public class ZALNONEXUI : ABaseEmptyUI
    {
        /// <summary>
        /// settings may be null, and so may areas and armMessages, but driver is dereferenced at
        /// once and must not be.
        /// </summary>
        public ZALNONEXUI(InnerExtDriverSettings settings, ZALNONEX driver, ArmMessages armMessages, List<zonesUI> areas)
        {
            // Area controls or the hint to select an area, until the driver changes them

            bool areaSelected = !string.IsNullOrEmpty(settings?.IROption?.AreaID);

            // Gives the initial value of VIS_DISARMED, which gates the selected-area display, the
            // arm header, the arm group and each arm button. With null settings or an empty AreaID
            // it is false, and those are hidden.
            driver.SetValueToProperty(UITags.VIS_DISARMED, areaSelected);

            // The complement of VIS_DISARMED, so that exactly one of the "Selected area" and "No
            // area selected" displays starts out shown.
            driver.SetValueToProperty(UITags.VIS_INFO_TEXT, !areaSelected);

            // Called after both values are set and before any element is built.
            driver.ModuleCommit();

            // Connection and state of the selected area

            _mainpageElements.Add(new Subheader
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Alarm panel"
            });

            // Title and line hold UITags names, not fixed text, so what shows comes from driver
            // properties, as in the other displays bound to tags.
            _mainpageElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = UITags.CONNECTIONTYPE,
                Line1Label = UITags.TEXTLINE1,
                Visible = "true"
            });

            // TEXTLINE3 is also the status of the alarm row below, so both rows show the same
            // value. The Refresh action string is the same one the settings Refresh button uses.
            _mainpageElements.Add(new Statusandbutton
            {
                Id = UIExtentions.genUniqueID(),
                Label = UITags.TEXTLINE2,
                Status = UITags.TEXTLINE3,
                Statusicon = UITags.ArmIcon,
                Buttonlabel = "Refresh",
                Buttonaction = StringDecryptor.Decrypt("gcUu24+WBxKuwDjBuw=="),
                Visible = "true"
            });

            // Shares VIS_DISARMED with the arm controls, so area details and arm buttons appear
            // and disappear together.
            _mainpageElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Selected area",
                Line1Label = UITags.TEXTLINE11,
                Line2Label = UITags.TEXTLINE15,
                Visible = UITags.VIS_DISARMED
            });

            _mainpageElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = "No area selected",
                Line1Label = "Select an area below",
                Visible = UITags.VIS_INFO_TEXT
            });

            // VIS_ALARM_FEEDBACK is not given a value here. The Disarm action string is the same
            // as that of the Disarm button in the arm group.
            _mainpageElements.Add(new Statusandbutton
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Alarm",
                Status = UITags.TEXTLINE3,
                Statusicon = IconsAll.icAlertRegular.ToString(),
                Buttonlabel = "Disarm",
                Buttonaction = StringDecryptor.Decrypt("gckm4qCkCxGq16bf6abhG7DL"),
                Visible = UITags.VIS_ALARM_FEEDBACK
            });

            // VIS_MESSAGE_LINE, like VIS_ALARM_FEEDBACK, is left for the driver to set.
            _mainpageElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Walk test",
                Line1Label = UITags.MESSAGE,
                Visible = UITags.VIS_MESSAGE_LINE
            });

            // Areas

            _mainpageElements.Add(new Subheader
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Areas"
            });

            // A null list still leaves the "Areas" header in place, with no buttons under it.
            if (areas != null)
            {
                foreach (zonesUI area in areas)
                {
                    // Adds each area's prebuilt Listbutton in list order; this class creates no
                    // controls for areas itself.
                    _mainpageElements.Add(area.Entry);
                }
            }

            // Arm and disarm

            _mainpageElements.Add(new Subheader
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Arm and disarm",
                Visible = UITags.VIS_DISARMED
            });

            // The group and each button in it carry VIS_DISARMED.
            var armGroup = new Controlgroup
            {
                Id = UIExtentions.genUniqueID(),
                Visible = UITags.VIS_DISARMED
            };

            // Every call generates a fresh Id. Only the label, icon and action differ between the
            // buttons.
            Button ArmButton(string label, IconsAll icon, string command) => new Button
            {
                Id = UIExtentions.genUniqueID(),
                Label = label,
                Icon = icon.ToString(),
                Action = command,
                Visible = UITags.VIS_DISARMED
            };

            // The six arm buttons each carry their own action string, and that string alone tells
            // the driver which mode is meant.
            armGroup._elements.Add(ArmButton("Arm away", IconsAll.icSecurityOn, StringDecryptor.Decrypt("gck/4ZmoJkGVxg==")));
            armGroup._elements.Add(ArmButton("Arm away with exit delay", IconsAll.icSecurityOn, StringDecryptor.Decrypt("gck/4ZmoJkGVxmahMg==")));
            armGroup._elements.Add(ArmButton("Arm stay", IconsAll.icSecurityOn, StringDecryptor.Decrypt("lNYx5aG/CD26yTHUqqk=")));
            armGroup._elements.Add(ArmButton("Arm stay with exit delay", IconsAll.icSecurityOn, StringDecryptor.Decrypt("gck44ZSLFw==")));
            armGroup._elements.Add(ArmButton("Arm sleep", IconsAll.icSecurityOn, StringDecryptor.Decrypt("lNYx5qioAA6WyzHYpaMB")));
            armGroup._elements.Add(ArmButton("Arm sleep with exit delay", IconsAll.icSecurityOn, StringDecryptor.Decrypt("gckq4ZmoJkGVxmahMg==")));
            armGroup._elements.Add(ArmButton("Quick arm", IconsAll.icSecurityOn, string.Empty));
            // Same action string as the Disarm button in the alarm row, so both lead to the same
            // driver action.
            armGroup._elements.Add(ArmButton("Disarm", IconsAll.icSecurityOff, StringDecryptor.Decrypt("gckm4qCkCxGq16bf6abhG7DL")));

            _mainpageElements.Add(armGroup);

            // Keypad, shown while a PIN is required

            _mainpageElements.Add(new Subheader
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Enter PIN",
                Visible = UITags.VIS_PIN
            });

            // The entry's value is bound to KEYPAD_PIN, and its input is obscured and limited to
            // digits. Its header, this entry and the keypad all share VIS_PIN.
            _mainpageElements.Add(new Textentry
            {
                Id = UIExtentions.genUniqueID(),
                Label = "PIN",
                Value = UITags.KEYPAD_PIN,
                Errortext = "",
                Obscureinput = "true",
                Numericinputonly = "true",
                Visible = UITags.VIS_PIN
            });

            var keypad = new Controlgroup
            {
                Id = UIExtentions.genUniqueID(),
                Visible = UITags.VIS_PIN
            };

            // Digits run 1 to 9, then 0, so with Clear the keypad holds eleven buttons.
            foreach (string digit in new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" })
            {
                // All digit buttons share one action string and differ only in Actionparameters.
                // For example, pressing 7 sends that action with "7".
                keypad._elements.Add(new Listbutton
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = digit,
                    Action = StringDecryptor.Decrypt("lMAq1KquABqU1jHnobwQF6fBL+Wtow=="),
                    Actionparameters = digit,
                    Visible = UITags.VIS_PIN
                });
            }

            // Uses the same action as the digits; only its parameter marks it as Clear.
            keypad._elements.Add(new Listbutton
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Clear",
                Action = StringDecryptor.Decrypt("lMAq1KquABqU1jHnobwQF6fBL+Wtow=="),
                Actionparameters = StringDecryptor.Decrypt("5JQ="),
                Visible = UITags.VIS_PIN
            });

            _mainpageElements.Add(keypad);

            // Activity messages of the selected area

            if (armMessages != null && armMessages.Count > 0)
            {
                _mainpageElements.Add(new Subheader
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Activity",
                    Visible = UITags.VIS_ARM_MESSAGES
                });

                // The index runs from 1, so a Count of 3 gives lines bound to ArmMessageLine(1),
                // (2) and (3). More messages arriving later get no line from this constructor.
                for (int i = 1; i <= armMessages.Count; i++)
                {
                    _mainpageElements.Add(new Textdisplay
                    {
                        Id = UIExtentions.genUniqueID(),
                        Line1Label = UITags.ArmMessageLine(i),
                        Visible = UITags.VIS_ARM_MESSAGES
                    });
                }
            }

            // Settings

            _settingElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Panel ready",
                Line1Label = UITags.TEXTLINE1,
                Visible = UITags.IROK
            });

            // Both status displays show TEXTLINE1 and differ only by their IROK and IRERR gating.
            _settingElements.Add(new Textdisplay
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Panel not ready",
                Line1Label = UITags.TEXTLINE1,
                Visible = UITags.IRERR
            });

            // The offline UI adds the same ConnectionControls.Create() set, so the connection
            // settings look alike in both states.
            _settingElements.AddRange(ConnectionControls.Create());

            // Same action string as the Refresh button on the main page.
            _settingElements.Add(new Button
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Refresh",
                Action = StringDecryptor.Decrypt("gcUu24+WBxKuwDjBuw=="),
                Visible = "true"
            });

            _settingElements.Add(new Subheader
            {
                Id = UIExtentions.genUniqueID(),
                Label = "PIN required"
            });

            // Value takes the property key, so each toggle's state is read from and written to
            // that driver property.
            Toggle PinToggle(string label, string secondaryLabel, string propertyKey) => new Toggle
            {
                Id = UIExtentions.genUniqueID(),
                Label = label,
                Secondarylabel = secondaryLabel,
                Value = propertyKey,
                Visible = "true"
            };

            _settingElements.Add(PinToggle("Disarm", "Ask for the PIN to disarm", UITags.DISARM_PIN_REQ));
            _settingElements.Add(PinToggle("Quick arm", "Ask for the PIN to quick arm", UITags.QUARM_PIN_REQ));
            _settingElements.Add(PinToggle("Arm away, stay and sleep", "Ask for the PIN to arm away, stay or sleep", UITags.ADARM_PIN_REQ));

            // Built only after both element lists are filled.
            UserInterface = new LCMainUI(this);
        }
    }
}
