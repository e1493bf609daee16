/* The form choice (FormSelectForPage): its models' only script (the error setter of the multi-select provider) calls jAlert, which the site's runtime gives. */
