<%@ Page Language="C#" AutoEventWireup="true" Inherits="ASP.validCode" %>
