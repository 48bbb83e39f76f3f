// Stand-in for the Spine runtime's skeleton: its colour, flip, skin and the attachment shown in each
// slot. Any slot name is found; a slot starts with the attachment named after it (its setup pose).
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        readonly Dictionary<string, Slot> m_slots = new Dictionary<string, Slot>();

        public float A { get; set; } = 1f;
        public bool FlipX { get; set; }
        public Skin Skin { get; private set; }

        public void SetSkin(string skinName) { Skin = new Skin(skinName); }

        public void SetSlotsToSetupPose()
        {
            foreach (Slot slot in m_slots.Values) slot.Attachment = slot.m_setup;
        }

        public Slot FindSlot(string slotName)
        {
            if (!m_slots.TryGetValue(slotName, out Slot slot))
            {
                slot = new Slot(new Attachment(slotName));
                m_slots[slotName] = slot;
            }
            return slot;
        }

        /// <summary>Shows the named attachment in the slot (none for a null name).</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            FindSlot(slotName).Attachment = attachmentName == null ? null : new Attachment(attachmentName);
        }
    }

    public class Slot
    {
        internal readonly Attachment m_setup;
        public Attachment Attachment { get; set; }

        internal Slot(Attachment setup)
        {
            m_setup = setup;
            Attachment = setup;
        }
    }

    public class Attachment
    {
        public string Name { get; }
        internal Attachment(string name) { Name = name; }
    }

    public class Skin
    {
        public string Name { get; }
        internal Skin(string name) { Name = name; }
    }
}
