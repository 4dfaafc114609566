/*
 * Abstract field built from child fields held in m_Fields. Accepting or rejecting changes on the
 * parent passes the call on to each child in list order, so any child a subclass adds shares the
 * parent's accept and reject.
 */
using System.Collections.Generic;
using Valmebex.Logger.DeltaSeries.Fields;

namespace Valmebex.Logger.DeltaSeries.CommonLib_Files.GenericFields
{
    public abstract class FieldMultiField : FieldBase
    {
        protected List<FieldBase> m_Fields = new List<FieldBase>();

        protected override void OnAcceptChanges()
        {
            foreach (FieldBase field in m_Fields)
            {
                field.AcceptChanges();
            }
        }

        protected override void OnRejectChanges()
        {
            foreach (FieldBase field in m_Fields)
            {
                field.RejectChanges();
            }
        }
    }
}
