/*
 * Holds the email, username, password, pin and newsletter flag that the account states edit, along
 * with their length and format rules. Each string setter stores a value only when it differs,
 * case-sensitively, from the current one. It then raises its change delegate, if one is set, and
 * calls UpdateValidity, which is empty here for subclasses to override. SaveCredientials copies
 * the values into the system data store under account_* keys, and ClearSavedCredientials blanks
 * both the store and the fields.
 */
using System;
using System.Globalization;
using UnityEngine;

public abstract class CredentialsBase<T> : Common_Back<T> where T : CredentialsBase<T>
{
    /// <summary>
    /// Optional listeners, one per credential, each called with the new value after it is stored;
    /// null means no listener.
    /// </summary>
    public CredentialsBase<T>.CredentialChangedEvent OnEmailChanged;
    public CredentialsBase<T>.CredentialChangedEvent OnUsernameChanged;
    public CredentialsBase<T>.CredentialChangedEvent OnPasswordChanged;
    public CredentialsBase<T>.CredentialChangedEvent OnPinChanged;
    private bool isNewsletterChecked;
    private string email;
    private string username;
    private string password;
    private string pin;

    protected CredentialsBase()
    {
        this.email = string.Empty;
        this.username = string.Empty;
        this.password = string.Empty;
        this.pin = string.Empty;
        return;
    }

    public override void Init(StateMachine sm)
    {
        base.Init(sm);
        return;
    }

    protected virtual void UpdateValidity()
    {
    }

    public void SaveCredientials()
    {
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_email", this.Email, true);
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_password", this.Password, true);
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_username", this.Username, true);
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_pin", this.Pin, true);
        // The newsletter flag is stored as an int, 1 for checked and 0 for not, which matches how
        // Common_CreatingAccountBase reads it back.
        SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.System, "account_newsletter", this.IsNewsletterChecked ? 1 : 0, true);
        return;
    }

    public void ClearSavedCredientials()
    {
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_email", string.Empty, true);
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_password", string.Empty, true);
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_username", string.Empty, true);
        SubSystem<DataStoreMgr>.Instance.SetString(DataStoreType.System, "account_pin", string.Empty, true);
        SubSystem<DataStoreMgr>.Instance.SetInt(DataStoreType.System, "account_newsletter", 0, true);
        // The strings are cleared through their setters, so each one that was not already empty
        // raises its change event and calls UpdateValidity.
        this.isNewsletterChecked = false;
        this.Email = string.Empty;
        this.Username = string.Empty;
        this.Password = string.Empty;
        this.Pin = string.Empty;
        return;
    }

    public string Email
    {
        get
        {
            return this.email;
        }
        set
        {
            if (String.Compare(value, this.email, false, CultureInfo.InvariantCulture) != 0)
            {
                this.email = value;
                if (this.OnEmailChanged != null)
                {
                    this.OnEmailChanged(this.email);
                }

                this.UpdateValidity();
            }

            return;
        }
    }

    public bool IsEmailValid
    {
        get
        {
            return StringHelper.IsValidEmail(this.Email);
        }
    }

    public uint EmailMaxLength
    {
        get
        {
            // The create-account form uses 254 as the email field's maximum length.
            return 254u;
        }
    }

    public string Username
    {
        get
        {
            return this.username;
        }
        set
        {
            if (String.Compare(value, this.username, false, CultureInfo.InvariantCulture) != 0)
            {
                this.username = value;
                if (this.OnUsernameChanged != null)
                {
                    this.OnUsernameChanged(this.username);
                }

                this.UpdateValidity();
            }

            return;
        }
    }

    public bool IsUsernameValid
    {
        get
        {
            // The username length bounds of 4 and 16 are passed to StringHelper.IsValidUsername,
            // which does the actual check.
            return StringHelper.IsValidUsername(this.Username, this.UsernameMinLength, this.UsernameMaxLength);
        }
    }

    public string Password
    {
        get
        {
            return this.password;
        }
        set
        {
            if (String.Compare(value, this.password, false, CultureInfo.InvariantCulture) != 0)
            {
                this.password = value;
                if (this.OnPasswordChanged != null)
                {
                    this.OnPasswordChanged(this.password);
                }

                this.UpdateValidity();
            }

            return;
        }
    }

    public bool IsPasswordValid
    {
        get
        {
            // Length-only check, inclusive at both ends: 6 to 127 characters pass, so "abcde" (5)
            // fails and "abcdef" (6) passes. Both sides are widened to long before the int length
            // is compared with the uint limits.
            return (long)this.Password.Length >= (long)this.PasswordMinLength && (long)this.Password.Length <= (long)this.PasswordMaxLength;
        }
    }

    public string Pin
    {
        get
        {
            return this.pin;
        }
        set
        {
            if (String.Compare(value, this.pin, false, CultureInfo.InvariantCulture) != 0)
            {
                this.pin = value;
                if (this.OnPinChanged != null)
                {
                    this.OnPinChanged(this.pin);
                }

                this.UpdateValidity();
            }

            return;
        }
    }

    public bool IsPinValid
    {
        get
        {
            // The same inclusive length rule applies to the pin, from 4 to 10 characters, so "123"
            // fails and "1234" passes.
            return (long)this.Pin.Length >= (long)this.PinMinLength && (long)this.Pin.Length <= (long)this.PinMaxLength;
        }
    }

    public uint UsernameMinLength
    {
        get
        {
            return 4u;
        }
    }

    public uint UsernameMaxLength
    {
        get
        {
            return 16u;
        }
    }

    public uint PasswordMinLength
    {
        get
        {
            return 6u;
        }
    }

    public uint PasswordMaxLength
    {
        get
        {
            return 127u;
        }
    }

    public uint PinMinLength
    {
        get
        {
            return 4u;
        }
    }

    public uint PinMaxLength
    {
        get
        {
            return 10u;
        }
    }

    /// <summary>
    /// Unlike the string credentials, this setter raises no change event and does not call
    /// UpdateValidity.
    /// </summary>
    public bool IsNewsletterChecked
    {
        get
        {
            return this.isNewsletterChecked;
        }
        set
        {
            this.isNewsletterChecked = value;
            return;
        }
    }
    public delegate void CredentialChangedEvent(string newValue);
}
