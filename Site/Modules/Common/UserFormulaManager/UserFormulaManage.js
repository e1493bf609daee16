/* The user formula window (UserFormulaManage.ascx): its model's only script (the Message setter) calls jAlert, which the site's runtime gives. */
