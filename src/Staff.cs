using System;

/// <summary>
/// A staff the hero holds; its data names the attachment the hero's skeleton shows.
/// </summary>
[Serializable]
public class Staff
{
    [Serializable]
    public class StaffData
    {
        public string m_spineName;

        public string StaffSpineName
        {
            get { return m_spineName; }
        }
    }

    public StaffData m_data = new StaffData();
}
