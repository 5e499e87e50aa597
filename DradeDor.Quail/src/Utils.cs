/*
 * Finds an open form by its exact type and by a dotted name built from its owner chain. It first
 * flattens Application.OpenForms and every form they own into the caller's list, then scans that
 * list for the first match that is not disposed.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

using System.Workflow.ComponentModel;
using System.Workflow.ComponentModel.Design;

namespace DradeDor.Quail
{
    public static class Utils
    {
        public static Form FindOpenForm(Type type, string formName, ArrayList formsList)
        {
            ArgumentValidation.CheckForNullReference(type, "type");
            ArgumentValidation.CheckForNullReference(formsList, "formsList");
            ArgumentValidation.CheckForEmptyString(formName, "formName");

            // The caller's list is cleared and refilled on every call, so afterwards it holds the
            // current flattened set of forms.
            formsList.Clear();
            foreach (Form form in Application.OpenForms)
                AddFormToDropDown(form, formsList);

            foreach (Form form in formsList)
            {
                if (!form.IsDisposed)
                {
                    if (form.GetType() == type && GetLongFormName(form) == formName)
                        return form;
                }
            }

            return null;
        }

        public static void AddFormToDropDown(Form parent, IList formsList)
        {
            ArgumentValidation.CheckForNullReference(parent, "parent");
            ArgumentValidation.CheckForNullReference(formsList, "formsList");

            // SnapshowsFlowDlg instances and disposed forms are kept out of the list, but the
            // forms they own are still visited. IndexOf stops a form from being added twice.
            if (!(parent is SnapshowsFlowDlg) && !parent.IsDisposed)
            {
                if (formsList.IndexOf(parent) < 0)
                {
                    formsList.Add(parent);
                }
            }

            foreach (Form childForm in parent.OwnedForms)
                AddFormToDropDown(childForm, formsList);
        }

        public static string GetLongFormName(Form form)
        {
            ArgumentValidation.CheckForNullReference(form, "form");

            // Names run from the outermost owner down to the form itself: a form named Child,
            // owned by Main, which is owned by Root, gives "Root.Main.Child".
            string formName = "";
            Form currentForm = form;

            while (currentForm != null)
            {
                if (formName.Length > 0)
                    formName = "." + formName;
                formName = currentForm.Name + formName;

                currentForm = currentForm.Owner;
            }

            return formName;
        }
    }
}
