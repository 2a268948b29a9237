namespace PledgeFormIntf
{
    /// <summary>
    /// What the currency display asks of the main form.
    /// </summary>
    public interface IPledgeForm
    {
        /// <summary>Records the donation on the main form.</summary>
        void SetDonation();
    }
}
