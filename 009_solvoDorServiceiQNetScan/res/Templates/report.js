// Script the report pages include (none is needed).
