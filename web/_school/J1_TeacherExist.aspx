<%@ Page Language="C#" AutoEventWireup="true" Inherits="_school_J1_TeacherExist" %>
