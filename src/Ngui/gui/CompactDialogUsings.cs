/*
 * The dialogs extend CompactDialog without naming its namespace.
 */
global using CompactDialog = NguiGui.CompactDialog;
