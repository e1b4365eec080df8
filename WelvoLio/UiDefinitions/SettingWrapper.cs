/*
 * Builds the driver's settings user interface in its constructor, as a tree of layout and control
 * objects. The tree holds a password page, a settings page, a licence page, a hardware status page
 * and, when the driver offers translations, a language selection page. Pages link to each other
 * through navigation strings of the form "#" plus a layout id, so each id passed in must match the
 * id its page is given. Boolean flags choose which sections the settings page shows. The driver
 * object supplies extra setting, licence and translation entries, and callers read the public
 * fields and lists once construction is done.
 */
using System.Collections.Generic;
using System.Linq;

namespace WelvoLio.UiDefinitions
{
    /// <summary>
    /// Holds the finished pages and the controls that open them; the constructor creates all
    /// content once and nothing here rebuilds it.
    /// </summary>
    public class SettingWrapper
    {
        /// <summary>
        /// Hardware status page, kept private and reachable only through Layouts.
        /// </summary>
        private readonly Layout _hardwareLayout;

        /// <summary>
        /// Licence page with the licence server entry and licence buttons, reachable only through
        /// Layouts.
        /// </summary>
        private readonly Layout _layout;

        /// <summary>
        /// Created empty and left empty by the constructor.
        /// </summary>
        public List<Actionselector> Actionselectors;

        public List<Confirmation> Confirmations;

        public Layout DriverLanguagePage;

        public Button DriverSettingsButton;

        public Button DriverSettingsButtonNoPass;

        public Layout DriverSettingsPage;

        public Layout DriverSettingsPasswordPage;

        public Subheader DriverSettingsSubheader;

        /// <summary>
        /// Every page the constructor builds, in this order: the language page if there is one,
        /// then the settings, password, hardware and licence pages.
        /// </summary>
        public List<Layout> Layouts;

        /// <summary>
        /// _driverItems._translations must be non-null because its Count is read without a check,
        /// while _settingElements and _licenceElements may be null and are then skipped. The
        /// licence and hardware pages are always built and added to Layouts; licenceRequired and
        /// hardwarerequired only decide whether the settings page shows buttons leading to them.
        /// </summary>
        public SettingWrapper(IDriverUI _driverItems, string HardwarePageID, string LicencePageID, string SettingsPageID, string PasswordPageID, bool hardwarerequired, bool licenceRequired, bool homeRequired)
        {
            Layouts = new List<Layout>();

            Confirmations = new List<Confirmation>();

            Actionselectors = new List<Actionselector>();

            // Entry button that goes through the password page first, while the NoPass button
            // below goes straight to the settings page. Neither is placed on any page here, so the
            // caller adds whichever one it needs.
            DriverSettingsButton = new Button
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Driver settings",
                Navigation = "#" + PasswordPageID,
                Icon = "gear",
                Visible = "true"
            };

            DriverSettingsButtonNoPass = new Button
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Driver settings",
                Navigation = "#" + SettingsPageID,
                Icon = "gear",
                Visible = "true"
            };

            DriverSettingsSubheader = new Subheader
            {

                Id = UIExtentions.genUniqueID(),
                Label = "Driver interface"
            };

            // Takes its id from PasswordPageID, the same value DriverSettingsButton navigates to.
            DriverSettingsPasswordPage = new Layout()
            {
                Id = PasswordPageID,
                Title = "Enter password",
                Controls = new Controls()
            };

            DriverSettingsPasswordPage.Controls._elements.Add(new Subheader()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Driver settings password"
            });

            // Text entry that hides what is typed; nothing here checks the value entered.
            DriverSettingsPasswordPage.Controls._elements.Add(new Textentry()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Password",
                Value = "",
                Errortext = "",
                Obscureinput = "true",
                Numericinputonly = "false"
            });

            // Starts hidden (Visible "false") and, once shown, leads on to the settings page.
            DriverSettingsPasswordPage.Controls._elements.Add(new Button()
            {
                Id = UIExtentions.genUniqueID(),
                Navigation = "#" + SettingsPageID,
                Label = "Confirm",
                Visible = "false"
            });
            // Elements are appended in order, so the page shows its header, then the driver
            // settings, home page section, language section, licence link, driver licence elements
            // and hardware link.
            DriverSettingsPage = new Layout()
            {
                Id = SettingsPageID,
                Title = "Settings & Hardware",
                Controls = new Controls()
            };

            DriverSettingsPage.Controls._elements.Add(new Subheader()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Driver settings"
            });
            // Driver-supplied settings controls go directly under the first header; a null list
            // adds nothing.
            if (_driverItems._settingElements != null)
            {
                foreach (var element in _driverItems._settingElements)
                {
                    DriverSettingsPage.Controls._elements.Add(element);
                }
            }
            // Home page section with two checkboxes, added only when homeRequired is set.
            if (homeRequired)
            {
                DriverSettingsPage.Controls._elements.Add(new Subheader()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Home page selection - needs restart"
                });
                DriverSettingsPage.Controls._elements.Add(new Checkbox()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Use default home page",
                    Secondarylabel = "Show the default home page",
                    Value = "false"
                });
                DriverSettingsPage.Controls._elements.Add(new Checkbox()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Unlocks UI",
                    Secondarylabel = "Allows configuration of UI files etc.",
                    Value = "on"
                });
            }

            // The language section appears only when at least one translation exists; with none,
            // no language page is built and SupportsAdditionalTranslations returns false.
            if (_driverItems._translations.Count != 0)
            {
                DriverSettingsPage.Controls._elements.Add(new Subheader()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Driver language",
                    Visible = "false"
                });
                // Starts hidden like its header, and its navigation target must equal the language
                // page id set below ("driverlanguageselect").
                DriverSettingsPage.Controls._elements.Add(new Button()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Current translation",
                    Navigation = "#driverlanguageselect",
                    Icon = "",
                    Visible = "false"
                });

                // A separate page with a fixed id, added to Layouts here, ahead of the pages added
                // at the end of the constructor.
                Layout languagePage = new Layout()
                {
                    Id = "driverlanguageselect",
                    Controls = new Controls()
                };
                languagePage.Controls._elements.Add(new Button()
                {
                    Id = UIExtentions.genUniqueID(),
                    Action = "close",
                    Label = "Close"
                });

                // Receives one button per translation and is used when there are two or more
                // translations.
                var buttonGroup = new Controlgroup();
                // Holds the most recently built standalone button; each pass of the loop replaces
                // it, so afterwards it matches the last translation.
                Button button = new Button();
                foreach (LCTranslations _translation in _driverItems._translations)
                {
                    // Action appends the command to "translationselected/", so Command "fr" gives
                    // "translationselected/fr"; a null Label becomes an empty string.
                    buttonGroup._elements.Add(new Button()
                    {
                        Id = UIExtentions.genUniqueID(),
                        Action = "translationselected/" + _translation.Command,
                        Label = _translation.Label ?? "",
                        Navigation = "",
                    });

                    button = new Button()
                    {
                        Id = UIExtentions.genUniqueID(),
                        Action = "translationselected/" + _translation.Command,
                        Label = _translation.Label ?? "",
                        Navigation = "",
                    };
                }
                // With exactly one translation, the lone button is added directly instead of a
                // one-item group. With three, the group holding three buttons is added and the
                // standalone button goes unused.
                if (_driverItems._translations.Count == 1)
                {
                    languagePage.Controls._elements.Add(button);
                }
                else
                {
                    languagePage.Controls._elements.Add(buttonGroup);
                }
                Layouts.Add(languagePage);
            }

            // Link to the licence page, added only when licenceRequired is set.
            if (licenceRequired)
            {
                DriverSettingsPage.Controls._elements.Add(new Subheader()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Licences and license servers"
                });
                DriverSettingsPage.Controls._elements.Add(new Button()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Licensing",
                    Navigation = "#" + LicencePageID,
                    Icon = "certificate",
                    Visible = "true"
                });
            }
            // Added whether or not licenceRequired is set; a null list adds nothing.
            if (_driverItems._licenceElements != null)
            {
                foreach (var element in _driverItems._licenceElements)
                {
                    DriverSettingsPage.Controls._elements.Add(element);
                }
            }
            // Link to the hardware status page, added only when hardwarerequired is set; the page
            // itself is built below in every case.
            if (hardwarerequired)
            {
                DriverSettingsPage.Controls._elements.Add(new Subheader()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Status and versions"
                });
                DriverSettingsPage.Controls._elements.Add(new Button()
                {
                    Id = UIExtentions.genUniqueID(),
                    Label = "Hardware status",
                    Navigation = "#" + HardwarePageID,
                    Icon = "info"
                });
            }
            // Most of this page's controls use the fixed ids "one" to "seven" rather than
            // generated ones, so those ids are the same in every instance.
            _layout = new Layout()
            {
                Id = LicencePageID,
                Title = "Licencing",
                Isdefaultlayout = "false",
                Controls = new Controls()
            };
            _layout.Controls._elements.Add(new Subheader()
            {
                Id = "one",
                Label = "Licence server"
            });
            _layout.Controls._elements.Add(new Textentry()
            {
                Id = "two",
                Label = "Licence server IP",
                Value = "",
                Errortext = "",
                Obscureinput = "false",
                Numericinputonly = "false"
            });
            _layout.Controls._elements.Add(new Textdisplay()
            {
                Id = "three",
                Title = "",
                Line1Label = "If the entry is blank this driver will function in demo mode"
            });
            _layout.Controls._elements.Add(new Button()
            {
                Id = "four",
                Label = "Validate",
                Visible = "true",
                Action = "validate"
            });
            _layout.Controls._elements.Add(new Statusandbutton()
            {
                Id = "five",
                Label = "Licence",
                Status = "Licenced",
                Buttonlabel = "Download licence",
                Buttonaction = "downloadlicence",
                Navigation = "#downloadlicence",
                Statusicon = ""
            });
            _layout.Controls._elements.Add(new Button()
            {
                Id = "six",
                Label = "Remove licence",
                Visible = "true",
                Action = "removelicence"
            });
            _layout.Controls._elements.Add(new Button()
            {
                Id = "seven",
                Label = "Upload licence",
                Action = "uploadlic"
            });
            _layout.Controls._elements.Add(new Textdisplay()
            {
                Id = UIExtentions.genUniqueID(),
                Title = "",
                Line1Label = "",
                Line2Label = "",
            });
            // Its proceed action "removelicence" is the same action string as the Remove licence
            // button on the licence page.
            Confirmations.Add(new Confirmation()
            {
                Id = "removelic_yesno",
                Messagelabel = "Do you wish to remove the current licence?",
                Cancelbuttonlabel = "Cancel",
                Proceedbuttonlabel = "Proceed",
                Proceedaction = "removelicence"
            });
            // Hardware page whose three maintenance checkboxes all start at "false".
            _hardwareLayout = new Layout()
            {
                Id = HardwarePageID,
                Title = "Driver hardware",
                Isdefaultlayout = "false",
                Controls = new Controls()
            };
            _hardwareLayout.Controls._elements.Add(new Subheader()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Hardware status"
            });
            _hardwareLayout.Controls._elements.Add(new Textdisplay()
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Hardware status",
                Line1Label = ""
            });
            _hardwareLayout.Controls._elements.Add(new Textdisplay()
            {
                Id = UIExtentions.genUniqueID(),
                Title = "Interfaces",
                Line1Label = ""
            });
            _hardwareLayout.Controls._elements.Add(new Subheader()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Maintenance"
            });
            _hardwareLayout.Controls._elements.Add(new Checkbox()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Threads",
                Secondarylabel = "Display threads",
                Value = "false"
            });
            _hardwareLayout.Controls._elements.Add(new Checkbox()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Connections",
                Secondarylabel = "Display connections",
                Value = "false"
            });
            _hardwareLayout.Controls._elements.Add(new Checkbox()
            {
                Id = UIExtentions.genUniqueID(),
                Label = "Outbox",
                Secondarylabel = "Display outbox",
                Value = "false"
            });
            // These are appended after any language page, so the settings page comes first in
            // Layouts only when there are no translations.
            Layouts.Add(DriverSettingsPage);
            Layouts.Add(DriverSettingsPasswordPage);
            Layouts.Add(_hardwareLayout);
            Layouts.Add(_layout);

        }

        public bool SupportsAdditionalTranslations
        {
            get
            {
                // Finds the language page by its fixed id, so this is true when the constructor
                // added that page; because Layouts is a public list, the result follows its
                // current contents.
                return Layouts.Any(a => a.Id == "driverlanguageselect");
            }
        }
    }
}
