namespace WelriRa
{
    /// <summary>
    /// A software's state, as RegistrationTableEntries.Software.SoftwareState reads it.
    /// </summary>
    public enum Status
    {
        Indeterminate,
        Demo,
        Expired,
        Registered,
        DeRegistered
    }
}
