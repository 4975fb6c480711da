/*
 * The dialogs extend CompactDialog without naming its namespace.
 */
global using CompactDialog = Ngui.gui.CompactDialog;
